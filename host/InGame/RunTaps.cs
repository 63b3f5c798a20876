// What the InGame prefabs hold for the host's taps: board cells named after their place, and the inspector calls of
// prefab buttons (Unity keeps a prefab button's persistent calls and points them at the clone's own component).
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>Names a board cell "Cell_ROW_COLUMN" from its place in the game's matrix (row 0 is at the border the rows scroll to).</summary>
    public sealed class CellName : MonoBehaviour
    {
        private HitAreaScript _cell;

        private void LateUpdate()
        {
            if (_cell == null) _cell = GetComponent<HitAreaScript>();
            string name = "Cell_" + _cell.MatrixY + "_" + _cell.MatrixX;
            if (gameObject.name != name) gameObject.name = name;
        }
    }

    /// <summary>A prefab button's inspector call: the button calls METHOD of the clone's COMPONENT; a numbered clone is named PREFIX + its place.</summary>
    public sealed class InspectorCall : MonoBehaviour
    {
        public string component, method, numberedName;

        private void Awake()
        {
            Component target = gameObject.GetComponent(component);
            GetComponent<Button>().onClick.AddListener(() => target.GetType().GetMethod(method).Invoke(target, null));
            if (numberedName != "") gameObject.name = numberedName + (transform.GetSiblingIndex() + 1);
        }
    }
}
