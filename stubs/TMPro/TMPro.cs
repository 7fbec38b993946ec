// Stand-in for the text rendering package (TMPro): text components, their text change event and a plain one-quad-per-character layout.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace TMPro
{
    public class FastAction<A>
    {
        readonly List<Action<A>> actions = new List<Action<A>>();
        public void Add(Action<A> rhs) { if (!actions.Contains(rhs)) actions.Add(rhs); }
        public void Remove(Action<A> rhs) { actions.Remove(rhs); }
        public void Call(A a) { foreach (Action<A> action in actions.ToArray()) action(a); }
    }

    public static class TMPro_EventManager
    {
        public static readonly FastAction<Object> TEXT_CHANGED_EVENT = new FastAction<Object>();
        public static void ON_TEXT_CHANGED(Object obj) { TEXT_CHANGED_EVENT.Call(obj); }
    }

    public struct TMP_CharacterInfo
    {
        public char character;
        public bool isVisible;
        public int materialReferenceIndex;
        public int vertexIndex;
        public Vector3 bottomLeft;
        public Vector3 topRight;
    }

    public struct TMP_LineInfo
    {
        public int firstCharacterIndex;
        public int lastCharacterIndex;
    }

    public struct TMP_MeshInfo
    {
        public Mesh mesh;
        public Vector3[] vertices;
    }

    public class TMP_TextInfo
    {
        public int characterCount;
        public int lineCount;
        public TMP_CharacterInfo[] characterInfo = new TMP_CharacterInfo[0];
        public TMP_LineInfo[] lineInfo = new TMP_LineInfo[0];
        public TMP_MeshInfo[] meshInfo = { new TMP_MeshInfo { mesh = new Mesh(), vertices = new Vector3[0] } };
    }

    public abstract class TMP_Text : MaskableGraphic
    {
        public const float CellSize = 10f;

        [SerializeField] protected string m_text = "";
        [NonSerialized] TMP_TextInfo m_textInfo;
        // Host-facing: per mesh index, a copy of the vertices last uploaded with UpdateGeometry.
        [NonSerialized] public List<Vector3[]> UploadedGeometry = new List<Vector3[]>();

        public TMP_TextInfo textInfo { get { return m_textInfo ?? (m_textInfo = new TMP_TextInfo()); } }

        // A new value is laid out again into the same textInfo, then announced.
        public virtual string text
        {
            get { return m_text; }
            set
            {
                if ((value ?? "") == m_text) return;
                m_text = value ?? "";
                // The new text is laid out and the change event raised at once, inside the setter,
                // whereas the real component only marks itself dirty and does both later, before
                // rendering.
                ForceMeshUpdate();
                TMPro_EventManager.ON_TEXT_CHANGED(this);
            }
        }

        // Each character takes a CellSize square, left to right; a line break ends its line and the next line goes below.
        public void ForceMeshUpdate(bool ignoreActiveState = false, bool forceTextReparsing = false)
        {
            TMP_TextInfo info = textInfo;
            int count = m_text.Length, visible = 0, line = 0, lineStart = 0;
            var lines = new List<TMP_LineInfo>();
            var vertices = new List<Vector3>();
            info.characterInfo = new TMP_CharacterInfo[count];
            float x = 0;
            for (int i = 0; i < count; i++)
            {
                char c = m_text[i];
                bool isVisible = !char.IsWhiteSpace(c);
                // Every character gets the same CellSize square, whatever its font or size, and
                // lines never wrap; the real layout uses the font's glyph metrics and can wrap.
                float top = -line * CellSize, bottom = top - CellSize, width = c == '\n' ? 0 : CellSize;
                info.characterInfo[i] = new TMP_CharacterInfo
                {
                    character = c, isVisible = isVisible, materialReferenceIndex = 0, vertexIndex = visible * 4,
                    bottomLeft = new Vector3(x, bottom, 0), topRight = new Vector3(x + width, top, 0)
                };
                if (isVisible)
                {
                    vertices.Add(new Vector3(x, bottom, 0));
                    vertices.Add(new Vector3(x, top, 0));
                    vertices.Add(new Vector3(x + width, top, 0));
                    vertices.Add(new Vector3(x + width, bottom, 0));
                    visible++;
                }
                x += width;
                if (c == '\n' || i == count - 1)
                {
                    lines.Add(new TMP_LineInfo { firstCharacterIndex = lineStart, lastCharacterIndex = i });
                    lineStart = i + 1;
                    line++;
                    x = 0;
                }
            }
            info.characterCount = count;
            info.lineCount = lines.Count;
            info.lineInfo = lines.ToArray();
            info.meshInfo[0].vertices = vertices.ToArray();
            info.meshInfo[0].mesh.vertices = info.meshInfo[0].vertices;
        }

        public virtual void UpdateGeometry(Mesh mesh, int index)
        {
            while (UploadedGeometry.Count <= index) UploadedGeometry.Add(null);
            UploadedGeometry[index] = mesh.vertices;
        }
    }

    public class TextMeshPro : TMP_Text { }

    public class TextMeshProUGUI : TMP_Text { }
}
