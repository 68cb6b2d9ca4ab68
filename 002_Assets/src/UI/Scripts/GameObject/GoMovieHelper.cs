/*
 * Draws a screen-sized textured quad in pixel coordinates. SetMaterial draws it once and keeps the
 * material, and OnPostRender redraws it after each camera render.
 */
using UnityEngine;

public class GoMovieHelper : MonoBehaviour
{

	Vector3 vertice1;
	Vector3 vertice2;
	Vector3 vertice3;
	Vector3 vertice4;

	Material mat;
	private void Awake()
	{
		// The corners are taken from the screen size at Awake, in the order top-left, top-right,
		// bottom-right, bottom-left. Their texture coordinates match, so the whole texture fills
		// the screen.
		vertice1 = new Vector3(0, Screen.height, 0);
		vertice2 = new Vector3(Screen.width, Screen.height, 0);
		vertice3 = new Vector3(Screen.width, 0, 0);
		vertice4 = new Vector3(0, 0, 0);
	}

	public void SetMaterial(Material mat)
	{
		GL.PushMatrix();
		mat.SetPass(0);
		GL.LoadPixelMatrix();
		GL.Begin(GL.QUADS);

		GL.TexCoord2(0, 1);
		GL.Vertex(vertice1);

		GL.TexCoord2(1, 1);
		GL.Vertex(vertice2);

		GL.TexCoord2(1, 0);
		GL.Vertex(vertice3);

		GL.TexCoord2(0, 0);
		GL.Vertex(vertice4);

		GL.End();
		GL.PopMatrix();

		this.mat = mat;
	}

	void OnPostRender()
	{
		GL.PushMatrix();
		if (this.mat != null)
		{
			mat.SetPass(0);
		}
		GL.LoadPixelMatrix();
		GL.Begin(GL.QUADS);

		GL.TexCoord2(0, 1);
		GL.Vertex(vertice1);

		GL.TexCoord2(1, 1);
		GL.Vertex(vertice2);

		GL.TexCoord2(1, 0);
		GL.Vertex(vertice3);

		GL.TexCoord2(0, 0);
		GL.Vertex(vertice4);

		GL.End();
		GL.PopMatrix();
	}
}
