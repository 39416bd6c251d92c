// Stand-in for NGUI's UILabel: a component that holds its text and draws nothing.
public class UILabel : UnityEngine.MonoBehaviour {
	public string text;
}
