// Stand-in for the NGUI widgets, not NGUI: plain components that hold what the scripts set; nothing is drawn.
using UnityEngine;

public class UILabel : MonoBehaviour {
	public string text = "";
}

public class UISprite : MonoBehaviour {
	public string spriteName;
}

public class UISlider : MonoBehaviour {
	float current;

	// Kept in 0..1.
	public float value {
		get { return current; }
		set { current = System.Math.Clamp(value, 0f, 1f); }
	}
}

public class UIButton : MonoBehaviour {}
