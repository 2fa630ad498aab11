using UnityEngine;

namespace View
{
    /// <summary>
    /// The one highlight of a table scene, moved onto the seat whose turn it is.
    /// </summary>
    public class HighLightViewScript : MonoBehaviour
    {
        public static HighLightViewScript Instance;

        [SerializeField]
        GameObject obj_highlight;

        public bool isShow { get; private set; }

        void Awake()
        {
            Instance = this;
            SetVisibleHighLight(false);
        }

        public void SetVisibleHighLight(bool isShow)
        {
            this.isShow = isShow;
            obj_highlight.SetActive(isShow);
        }

        public void HighLightTo(GameObject target)
        {
            obj_highlight.transform.position = target.transform.position;
        }
    }
}
