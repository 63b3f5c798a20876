/*
 * Caches one Material per shader name, creating it on the first request, and destroys every cached
 * material on Dispose.
 */
using System.Collections.Generic;

namespace UnityEngine.PostProcessing
{
    public sealed class MaterialFactory : System.IDisposable
    {
        Dictionary<string, Material> m_Materials;

        public MaterialFactory()
        {
            m_Materials = new Dictionary<string, Material>();
        }

        public Material Get(string shaderName)
        {
            Material material;
            // Repeated calls with the same name return the same Material instance.
            if (!m_Materials.TryGetValue(shaderName, out material))
            {
                var shader = Shader.Find(shaderName);
                // A name that Shader.Find cannot resolve throws ArgumentException, and nothing is
                // cached for it.
                if (shader == null)
                    throw new System.ArgumentException(string.Format("Shader not found ({0})", shaderName));

                // The name keeps the text after the last slash, e.g. "Hidden/Blur" becomes "PostFX
                // - Blur"; with no slash, the whole name is used. DontSave keeps the material out
                // of saved scenes.
                material = new Material(shader)
                {
                    name = string.Format("PostFX - {0}", shaderName.Substring(shaderName.LastIndexOf("/") + 1)),
                    hideFlags = HideFlags.DontSave
                };
				
                m_Materials.Add(shaderName, material);
            }

            return material;
        }

        public void Dispose()
        {
            // Destroy all materials
            var enumerator = m_Materials.GetEnumerator();
            while (enumerator.MoveNext())
            {
                var material = enumerator.Current.Value;
                GraphicsUtils.Destroy(material);
            }
            // Clearing the cache lets a later Get build fresh materials instead of returning
            // destroyed ones.
            m_Materials.Clear();
        }
    }
}
