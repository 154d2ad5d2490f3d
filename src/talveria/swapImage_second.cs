/*
 * Swaps the texture a Projector draws and, unless a swap is still animating, sweeps a curtain
 * upward around its starting height over timeSwap seconds.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace talveria
{
public class swapImage_second : MonoBehaviour
{
	Material projMat;
	public Transform transpCurtain;
	float curtainPosY;

	public float timeSwap = 0.2f;
	bool canSwap = true;

	void Start()
	{
		curtainPosY = transpCurtain.position.y;
		projMat = GetComponent<Projector>().material;
	}

	public void swap(Texture2D targetTex)
	{
		if (canSwap) StartCoroutine(swapPic(targetTex));
		// The texture changes at once, even while an earlier curtain sweep is still running.
		projMat.SetTexture("_ShadowTex", targetTex);
	}

	IEnumerator swapPic(Texture2D targetTex)
	{
		canSwap = false;
		float temp = Time.time;
		while( Time.time-temp<timeSwap )
		{
			// With a starting height of 1, y goes from -0.3 to 0.3 as elapsed time reaches
			// timeSwap.
			transpCurtain.position = new Vector3(transpCurtain.position.x, Mathf.Lerp(-0.3f*curtainPosY, 0.3f*curtainPosY, (Time.time-temp)/timeSwap), transpCurtain.position.z);
			yield return null;
		}
		// The curtain is moved up by twice its starting height after the sweep ends.
		transpCurtain.Translate(2f*curtainPosY*Vector3.up);
		canSwap = true;
	}
}

}
