using UnityEngine;
using UnityEngine.UI;
using Rays;

/// <summary>
/// Base for pooled collectables; visibility is toggled through the listed UI graphics.
/// </summary>
public class Collectable : PoolableObject /*esta clase contiene lo que tiene que llevar un coleccionable en el juego*/
{
    #region Properties

    [SerializeField]
    private CollectableType _collectableType;
    [SerializeField]
    protected AudioTracks _collectSound; //todos los coleccionables tendran un sonido cuando se colectan
    [SerializeField]
    protected bool _playCollectSound; //si se activa y se quiere reproducirlo se pone en true
    [SerializeField]
    protected MaskableGraphic[] _renderers; //todos los mash que componen el objeto
    protected bool _active; // si esta activo o no

    public CollectableType ItemType  //regresa el tipo de coleccionable
    {
        get { return _collectableType; }
    }

    #endregion Properties

    #region Methods
    public override void ActivateElement(Vector3 pPosition)
    {
        SetVisible(true);
        // Made visible before the base activation places it.
        base.ActivateElement(pPosition);
    }

    /// <summary>
    /// Este metodo cambia la visibilidad del item
    /// </summary>
    /// <param name="pValue"></param>
    public void SetVisible(bool pValue)
    {
        for (int i = 0; i != _renderers.Length; i++)
        {
            _renderers[i].enabled = pValue;
        }
    }

    /// <summary>
    /// Este metodo oculta el collectable y lo regresa al pool
    /// </summary>
    public override void ReturnToPool()
    {
        // Hidden before returning so a pooled item never shows while unused.
        SetVisible(false);
        base.ReturnToPool();
    }

    /// <summary>
    /// Metodo para colectar los items de diferente tipo
    /// </summary>
    public void Collect()
    {
        if (_playCollectSound)
        {
        }
    }
    #endregion Methods
}
