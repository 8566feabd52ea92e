// Stand-in for TextMesh Pro: text holders (no mesh is built off-screen).
using UnityEngine;

namespace TMPro
{
    public abstract class TMP_Text : MonoBehaviour
    {
        [SerializeField] protected string m_text = string.Empty;

        public string text
        {
            get { return m_text; }
            set { m_text = value; }
        }

        public void ForceMeshUpdate()
        {
        }
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }

    public class TextMeshPro : TMP_Text
    {
    }
}
