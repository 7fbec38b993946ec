/*
 * Makes TextMeshPro text jitter: a coroutine started in Start rebuilds the vertex positions every
 * 0.1 seconds from the current text info, giving each visible character a random scale between
 * 0.95 and 1.05 and each line a random tilt of up to a quarter degree. It then uploads the result
 * to every sub-mesh. A TEXT_CHANGED_EVENT handler, registered while enabled, sets a flag that
 * makes the coroutine reallocate its vertex buffers to match the new mesh sizes. The code only
 * reads the source vertices in textInfo, so the jitter does not build up from one pass to the
 * next.
 */
using UnityEngine;
using System.Collections;

namespace TMPro.Examples
{
    public class VertexShakeB : MonoBehaviour
    {
        private TMP_Text m_TextComponent;
        private bool hasTextChanged;
        public float AngleMultiplier = 1.0f;
        public float SpeedMultiplier = 1.0f;
        public float CurveScale = 1.0f;

        void Awake()
        {
            m_TextComponent = GetComponent<TMP_Text>();
        }

        void OnEnable()
        {
            // Registration is paired with removal in OnDisable, so a disabled component gets no
            // callbacks.
            TMPro_EventManager.TEXT_CHANGED_EVENT.Add(ON_TEXT_CHANGED);
        }

        void OnDisable()
        {
            TMPro_EventManager.TEXT_CHANGED_EVENT.Remove(ON_TEXT_CHANGED);
        }

        void Start()
        {
            StartCoroutine(AnimateVertexColors());
        }

        void ON_TEXT_CHANGED(Object obj)
        {
            // The event fires for any TMP text, so only changes to this component set the flag.
            if (obj == m_TextComponent)
                hasTextChanged = true;
        }

        /// <summary>
        /// Method to shake the vertices of a TMP Text object.
        /// </summary>
        IEnumerator AnimateVertexColors()
        {
            // Force an update of the mesh to get valid mesh informations.
            m_TextComponent.ForceMeshUpdate();

            // textInfo is fetched once; the ForceMeshUpdate above fills it before the first pass
            // reads it.
            TMP_TextInfo textInfo = m_TextComponent.textInfo;

            Vector3[][] copyOfVertices = new Vector3[0][];

            // Set so that the first pass allocates the buffers.
            hasTextChanged = true;

            while (true)
            {
                if (hasTextChanged)
                {
                    // Update Geometry
                    if (copyOfVertices.Length < textInfo.meshInfo.Length)
                    {
                        // The outer array only grows; each inner array is then reallocated to its
                        // sub-mesh's current vertex count.
                        copyOfVertices = new Vector3[textInfo.meshInfo.Length][];
                    }

                    for (int i = 0; i < textInfo.meshInfo.Length; i++)
                    {
                        int length = textInfo.meshInfo[i].vertices.Length;
                        copyOfVertices[i] = new Vector3[length];
                    }

                    hasTextChanged = false;
                }

                int characterCount = textInfo.characterCount;

                // If No Characters then just yield and wait for some text to be added
                if (characterCount == 0)
                {
                    // With no characters it polls every 0.25 seconds, rechecking the flag on each
                    // pass.
                    yield return new WaitForSeconds(0.25f);
                    continue;
                }


                int lineCount = textInfo.lineCount;
                for (int i = 0; i < lineCount; i++)
                {
                    int firstCharacterIndex = textInfo.lineInfo[i].firstCharacterIndex;
                    // The line centre is the midpoint of the first character's bottom-left corner
                    // and the last one's top-right corner, and one random z rotation in degrees is
                    // shared by the whole line.
                    int lastCharacterIndex = textInfo.lineInfo[i].lastCharacterIndex;
                    // Get the center of this line
                    Vector3 baselineOffset = (textInfo.characterInfo[firstCharacterIndex].bottomLeft + textInfo.characterInfo[lastCharacterIndex].topRight) / 2;
                    // Get a random rotation for this line
                    Quaternion randomRotation = Quaternion.Euler(0, 0, Random.Range(-0.25f, 0.25f));

                    // Check if character is visible
                    for (int j = firstCharacterIndex; j <= lastCharacterIndex; j++)
                    {
                        // Invisible characters are left untouched.
                        if (!textInfo.characterInfo[j].isVisible)
                            continue;

                        // Get the index of the material / sub text object used by this character.
                        int materialIndex = textInfo.characterInfo[j].materialReferenceIndex;

                        // Get the index of the first vertex of this character.
                        int vertexIndex = textInfo.characterInfo[j].vertexIndex;

                        // Get a reference to the meshInfo of the material used by this character.
                        Vector3[] sourceVertices = textInfo.meshInfo[materialIndex].vertices;

                        // Midpoint of opposite corners 0 and 2 of the character's four-vertex
                        // quad; the vertices are taken relative to it before scaling and moved
                        // back after.
                        Vector3 charMidBasline = (sourceVertices[vertexIndex + 0] + sourceVertices[vertexIndex + 2]) / 2;

                        copyOfVertices[materialIndex][vertexIndex + 0] = sourceVertices[vertexIndex + 0] - charMidBasline;
                        copyOfVertices[materialIndex][vertexIndex + 1] = sourceVertices[vertexIndex + 1] - charMidBasline;
                        copyOfVertices[materialIndex][vertexIndex + 2] = sourceVertices[vertexIndex + 2] - charMidBasline;
                        copyOfVertices[materialIndex][vertexIndex + 3] = sourceVertices[vertexIndex + 3] - charMidBasline;

                        // One factor for all four corners of a character keeps its shape; e.g.
                        // 1.04 scales the offsets from the midpoint by 4%.
                        float randomMultiplier = Random.Range(0.95f, 1.05f);
                        Matrix4x4 matrix = Matrix4x4.TRS(Vector3.one, Quaternion.identity, (Vector3.one * randomMultiplier));
                        copyOfVertices[materialIndex][vertexIndex + 0] = matrix.MultiplyPoint3x4(copyOfVertices[materialIndex][vertexIndex + 0]);
                        copyOfVertices[materialIndex][vertexIndex + 1] = matrix.MultiplyPoint3x4(copyOfVertices[materialIndex][vertexIndex + 1]);
                        copyOfVertices[materialIndex][vertexIndex + 2] = matrix.MultiplyPoint3x4(copyOfVertices[materialIndex][vertexIndex + 2]);
                        copyOfVertices[materialIndex][vertexIndex + 3] = matrix.MultiplyPoint3x4(copyOfVertices[materialIndex][vertexIndex + 3]);

                        copyOfVertices[materialIndex][vertexIndex + 0] += charMidBasline;
                        copyOfVertices[materialIndex][vertexIndex + 1] += charMidBasline;
                        copyOfVertices[materialIndex][vertexIndex + 2] += charMidBasline;
                        copyOfVertices[materialIndex][vertexIndex + 3] += charMidBasline;

                        // The same shift around the line centre makes the rotation tilt the whole
                        // line about that point.
                        copyOfVertices[materialIndex][vertexIndex + 0] -= baselineOffset;
                        copyOfVertices[materialIndex][vertexIndex + 1] -= baselineOffset;
                        copyOfVertices[materialIndex][vertexIndex + 2] -= baselineOffset;
                        copyOfVertices[materialIndex][vertexIndex + 3] -= baselineOffset;

                        matrix = Matrix4x4.TRS(Vector3.one, randomRotation, Vector3.one);
                        copyOfVertices[materialIndex][vertexIndex + 0] = matrix.MultiplyPoint3x4(copyOfVertices[materialIndex][vertexIndex + 0]);
                        copyOfVertices[materialIndex][vertexIndex + 1] = matrix.MultiplyPoint3x4(copyOfVertices[materialIndex][vertexIndex + 1]);
                        copyOfVertices[materialIndex][vertexIndex + 2] = matrix.MultiplyPoint3x4(copyOfVertices[materialIndex][vertexIndex + 2]);
                        copyOfVertices[materialIndex][vertexIndex + 3] = matrix.MultiplyPoint3x4(copyOfVertices[materialIndex][vertexIndex + 3]);

                        copyOfVertices[materialIndex][vertexIndex + 0] += baselineOffset;
                        copyOfVertices[materialIndex][vertexIndex + 1] += baselineOffset;
                        copyOfVertices[materialIndex][vertexIndex + 2] += baselineOffset;
                        copyOfVertices[materialIndex][vertexIndex + 3] += baselineOffset;
                    }
                }


                // Upload the mesh with the revised information
                for (int i = 0; i < textInfo.meshInfo.Length; i++)
                {
                    // Each buffer goes to the mesh of the same material index, and UpdateGeometry
                    // pushes it to that sub-mesh.
                    textInfo.meshInfo[i].mesh.vertices = copyOfVertices[i];
                    m_TextComponent.UpdateGeometry(textInfo.meshInfo[i].mesh, i);
                }

                // Ten updates a second set the shake rate.
                yield return new WaitForSeconds(0.1f);
            }
        }
    }
}
