// Stand-in for Unity's UI (UnityEngine.UI.Text): a label's text and font size.
namespace UnityEngine.UI
{
	public class Text : Graphic
	{
		string m_Text = "";

		public virtual string text { get { return m_Text; } set { m_Text = value ?? ""; } }
		public int fontSize { get; set; } = 14;
	}
}
