// Stand-in for NGUI 2 (UIWidget): base of drawn widgets; colour, depth and material kept as data, art is blank.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public Color color = Color.white;
	public int depth;
	Material mMat;
	Texture mTex;

	public Transform cachedTransform { get { return transform; } }

	public virtual Material material { get { return mMat; } set { mMat = value; } }

	public virtual Texture mainTexture
	{
		get { return mTex != null ? mTex : (material != null ? material.mainTexture : null); }
		set { mTex = value; }
	}

	public virtual Vector2 relativeSize { get { return Vector2.one; } }

	public virtual void MakePixelPerfect() { }

	public virtual void MarkAsChanged() { }
}
