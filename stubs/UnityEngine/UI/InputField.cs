// Stand-in for Unity's UI (UnityEngine.UI.InputField): the typed text.
namespace UnityEngine.UI
{
	public class InputField : Selectable
	{
		string m_Text = "";

		public string text { get { return m_Text; } set { m_Text = value ?? ""; } }
	}
}
