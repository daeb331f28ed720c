// Stand-in for UnityEngine.Transform and RectTransform. Positions follow the parent chain by translation and
// scale only; rotation is kept (and composed) but does not turn child positions. A RectTransform's rect is
// centred on its position and sized by sizeDelta.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        [NonSerialized] internal Transform _parent;
        [NonSerialized] internal List<Transform> _children = new List<Transform>();
        Vector3 _localPosition = Vector3.zero;
        Quaternion _localRotation = Quaternion.identity;
        Vector3 _localScale = Vector3.one;

        public Vector3 localPosition { get { return _localPosition; } set { _localPosition = value; } }
        public Quaternion localRotation { get { return _localRotation; } set { _localRotation = value; } }
        public Vector3 localScale { get { return _localScale; } set { _localScale = value; } }

        public Vector3 position
        {
            get { return _parent == null ? _localPosition : _parent.position + Vector3.Scale(_parent.lossyScale, _localPosition); }
            set { _localPosition = _parent == null ? value : Divide(value - _parent.position, _parent.lossyScale); }
        }

        public Quaternion rotation
        {
            get { return _parent == null ? _localRotation : _parent.rotation * _localRotation; }
            set { _localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value; }
        }

        public Vector3 lossyScale { get { return _parent == null ? _localScale : Vector3.Scale(_parent.lossyScale, _localScale); } }

        static Vector3 Divide(Vector3 a, Vector3 b)
        {
            return new Vector3(b.x == 0 ? a.x : a.x / b.x, b.y == 0 ? a.y : a.y / b.y, b.z == 0 ? a.z : a.z / b.z);
        }

        public Transform parent { get { return _parent; } set { SetParent(value, true); } }

        public Transform root { get { Transform t = this; while (t._parent != null) t = t._parent; return t; } }

        public int childCount { get { return _children.Count; } }

        public Transform GetChild(int index) { return _children[index]; }

        public IEnumerator GetEnumerator() { return _children.ToArray().GetEnumerator(); }

        public void SetParent(Transform p) { SetParent(p, true); }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (ReferenceEquals(p, _parent)) return;
            GameObject go = _gameObject;
            Vector3 wp = position, ws = lossyScale;
            Quaternion wr = rotation;
            bool was = go.activeInHierarchy;
            if (_parent != null) _parent._children.Remove(this); else Engine._roots.Remove(go);
            _parent = p;
            if (p != null) p._children.Add(this); else if (!go._isPrefab) Engine._roots.Add(go);
            if (worldPositionStays)
            {
                position = wp;
                rotation = wr;
                _localScale = p == null ? ws : Divide(ws, p.lossyScale);
            }
            Engine.ActiveChanged(go, was);
        }

        public void DetachChildren()
        {
            foreach (Transform child in _children.ToArray()) child.SetParent(null, true);
        }

        public void SetSiblingIndex(int index)
        {
            List<Transform> list = _parent != null ? _parent._children : null;
            if (list != null)
            {
                list.Remove(this);
                list.Insert(Math.Max(0, Math.Min(index, list.Count)), this);
            }
            else
            {
                Engine._roots.Remove(_gameObject);
                Engine._roots.Insert(Math.Max(0, Math.Min(index, Engine._roots.Count)), _gameObject);
            }
        }

        /// <summary>A child by name, or a "A/B" path below this one; inactive children count.</summary>
        public Transform Find(string n)
        {
            Transform t = this;
            foreach (string part in n.Split('/'))
            {
                Transform next = null;
                foreach (Transform c in t._children) if (c._gameObject.name == part) { next = c; break; }
                if (next == null) return null;
                t = next;
            }
            return t;
        }

        public void LookAt(Vector3 worldPosition)
        {
            Vector3 dir = worldPosition - position;
            if (dir.sqrMagnitude > 0) rotation = Quaternion.LookRotation(dir, Vector3.up);
        }

        /// <summary>AddComponent&lt;RectTransform&gt;: the object's Transform becomes a RectTransform with the same place in the tree.</summary>
        internal static void MakeRect(GameObject go)
        {
            Transform old = go.transform;
            var rt = new RectTransform { _gameObject = go, _parent = old._parent, _children = old._children };
            rt._localPosition = old._localPosition;
            rt._localRotation = old._localRotation;
            rt._localScale = old._localScale;
            foreach (Transform c in rt._children) c._parent = rt;
            if (old._parent != null) old._parent._children[old._parent._children.IndexOf(old)] = rt;
            go._components[go._components.IndexOf(old)] = rt;
            go.transform = rt;
            old._destroyed = true;
        }
    }

    public class RectTransform : Transform
    {
        public enum Edge { Left = 0, Right = 1, Top = 2, Bottom = 3 }

        public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);

        public Rect rect { get { return new Rect(-sizeDelta.x / 2f, -sizeDelta.y / 2f, sizeDelta.x, sizeDelta.y); } }

        /// <summary>Sizes this rect along the edge's axis and places it inset from that edge of the parent's rect.</summary>
        public void SetInsetAndSizeFromParentEdge(Edge edge, float inset, float size)
        {
            // Unlike Unity, which also moves this rect's anchors to that edge of the parent, only
            // sizeDelta and localPosition change here. They are measured from the parent's
            // sizeDelta, or a zero size if the parent is not a RectTransform, with centred pivots.
            // For example, a parent width of 200 with Left, inset 10 and size 50 gives x = -100 +
            // 10 + 25 = -65, and Right gives 65.
            Vector2 parentSize = _parent is RectTransform p ? p.sizeDelta : Vector2.zero;
            Vector3 lp = localPosition;
            Vector2 sd = sizeDelta;
            if (edge == Edge.Left || edge == Edge.Right)
            {
                sd.x = size;
                float fromLeft = -parentSize.x / 2f + inset + size / 2f;
                lp.x = edge == Edge.Left ? fromLeft : -fromLeft;
            }
            else
            {
                sd.y = size;
                float fromBottom = -parentSize.y / 2f + inset + size / 2f;
                lp.y = edge == Edge.Bottom ? fromBottom : -fromBottom;
            }
            sizeDelta = sd;
            localPosition = lp;
        }
    }
}
