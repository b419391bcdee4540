// Stand-in for the NGUI widgets the scripts set: only the members they call. Nothing is drawn;
// the example program prints what they hold.
using UnityEngine;

public class UILabel : MonoBehaviour
{
	public string text = "";
}

public class UITexture : MonoBehaviour
{
	public Texture mainTexture;
	public float alpha = 1f;
}

public class UIProgressBar : MonoBehaviour
{
	public float value = 1f;
}
