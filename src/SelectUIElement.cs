/*
 * Lifts a selected object under this element and puts it back on deselect using a memento. Select
 * snapshots the object's parent, local position, scale and sibling index. It then shows this
 * element as the last sibling, reparents the object while keeping its world position, and moves
 * the particle effect onto it. Deselect restores the snapshot and hides the element.
 */
using UnityEngine;

public class SelectUIElement : MonoBehaviour, MementoOriginator
{
    GameObject selectedObject;
    public GameObject particleSystem;
    SelectMemento stateBefore;

    public void Select(GameObject toSelect)
    {
        selectedObject = toSelect;
        // The snapshot is taken before SetParent; otherwise it would record this element as the
        // parent.
        stateBefore = CreateMemento() as SelectMemento;
        gameObject.SetActive(true);
        transform.SetAsLastSibling();
        toSelect.transform.SetParent(transform, true);

        particleSystem.transform.position = toSelect.transform.position;
    }
    public void Deselect()
    {
        SetMemento(stateBefore);
        gameObject.SetActive(false);
    }

    public void SetMemento(Memento memento)
    {
        // Covers a Deselect that comes before any Select.
        if (memento == null)
            return;

        memento.Restore();
    }

    public Memento CreateMemento()
    {
        return new SelectMemento(selectedObject);
    }

    public class SelectMemento : Memento
    {
        public GameObject target;
        public Transform parent;
        public Vector3 localPosition;
        public Vector3 scale;
        public int positionInTransform;

        public SelectMemento(GameObject selectedObject)
        {
            target = selectedObject;
            parent = selectedObject.transform.parent;
            localPosition = selectedObject.transform.localPosition;
            scale = selectedObject.transform.localScale;
            positionInTransform = selectedObject.transform.GetSiblingIndex();
        }

        public override void Restore()
        {
            // The parent is set first, because the local position and sibling index only make
            // sense under it.
            target.transform.parent = parent;
            target.transform.localPosition = localPosition;
            target.transform.localScale = scale;
            target.transform.SetSiblingIndex(positionInTransform);
        }
    }
}
