// Stand-in for the Unity engine: the hierarchy and local placement of objects, with no world-space maths.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal List<Transform> children = new List<Transform>();
        Transform mParent;

        public Vector3 localPosition;
        public Vector3 localEulerAngles;
        public Vector3 localScale = Vector3.one;

        public Vector3 eulerAngles { get { return localEulerAngles; } set { localEulerAngles = value; } }

        public Transform parent { get { return mParent; } }

        public Transform root { get { return mParent == null ? this : mParent.root; } }

        public int childCount { get { return children.Count; } }

        public Transform GetChild(int index) { return children[index]; }

        public void SetParent(Transform parent, bool worldPositionStays = true)
        {
            if (mParent != null)
                mParent.children.Remove(this);
            mParent = parent;
            if (parent != null)
                parent.children.Add(this);
            gameObject.Refresh();
        }

        // A path of child names separated by '/'.
        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                Transform next = null;
                foreach (Transform child in t.children)
                    if (child.gameObject.name == part)
                    {
                        next = child;
                        break;
                    }
                if (next == null)
                    return null;
                t = next;
            }
            return t;
        }

        public Transform FindChild(string path) { return Find(path); }

        public void DetachChildren()
        {
            foreach (Transform child in children.ToArray())
                child.SetParent(null);
        }
    }

    // Every object gets one; its offsets are worked out with the pivot in the middle.
    public class RectTransform : Transform
    {
        public Vector2 anchorMin = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax = new Vector2(0.5f, 0.5f);
        public Vector2 sizeDelta = new Vector2(100, 100);

        public Vector2 anchoredPosition
        {
            get { return new Vector2(localPosition.x, localPosition.y); }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }

        public Vector2 offsetMin
        {
            get { return anchoredPosition - sizeDelta / 2; }
            set
            {
                Vector2 max = offsetMax;
                sizeDelta = max - value;
                anchoredPosition = (max + value) / 2;
            }
        }

        public Vector2 offsetMax
        {
            get { return anchoredPosition + sizeDelta / 2; }
            set
            {
                Vector2 min = offsetMin;
                sizeDelta = value - min;
                anchoredPosition = (value + min) / 2;
            }
        }
    }
}
