using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
[AddComponentMenu("Elements/General/DecalControl")]
public class DecalControl : MonoBehaviour
{
	/// <summary>
	/// Alpha masks cut into the decal per floor cell; a cell value v selects holes[v-1], and each
	/// mask is read as a 43x43 block.
	/// </summary>
	public Texture2D[] holes;
	public Texture2D decalImg;
	public Texture2D baseImg;
	TextureScale scaler;
	Texture2D myTexture;
	Texture2D myOldTexture;
	Renderer myRenderer;
	int i;
	int j;
	int k;
	Color[] myColors,holeColors;
	Thread myThread;
	String manager;
	bool enableDecal=false;

	public virtual void  Awake (){
		manager = Application.loadedLevelName.Equals("Game")?"Manager":"EditorGUI";
		myRenderer = renderer;
		myRenderer.enabled = false;
		// Five lower than the material's queue, so the decal draws before objects in that queue.
		renderer.material.renderQueue = renderer.material.renderQueue-5;
		// Works on a copy so edits never touch the baseImg asset.
		decalImg = (Texture2D)Instantiate(baseImg);

		scaler=(TextureScale)gameObject.AddComponent(typeof(TextureScale));

	}

	public virtual void  Update (){
		if (!GUISettingss.isCameraReady)
			if (Input.GetKeyDown(KeyCode.Delete) || Input.GetKeyDown(KeyCode.Backspace) || Input.GetKeyDown(KeyCode.Escape))
				if (!GUISettingss.isDecalCalculating) StartCoroutine(PrepareForUpdate());
	}
	
	/// <summary>
	/// Does nothing until SetDecalImage has run; the busy flag blocks repeat requests during the
	/// one-second wait and the rebuild.
	/// </summary>
	public virtual IEnumerator PrepareForUpdate(){
		if(!enableDecal) yield break;
		GUISettingss.isDecalCalculating = true;
		yield return new WaitForSeconds(1);
		StartCoroutine(UpdateTexture());
	}
	public virtual IEnumerator UpdateTexture(){
		while(true){
			if(myTexture) myOldTexture = myTexture;
			myTexture = (Texture2D)Instantiate(decalImg);
			// 516x1032 is exactly 12x24 cells of 43 pixels, so the cell grid lines up with whole
			// pixels.
			scaler.Bilinear(myTexture, 516, 1032);
			while(!scaler.isFinished)
				yield return null;
			for(i=0;i<12;i=i+1){
				for(j=0;j<24;j=j+1){
					// Cell (i=2, j=5) reads floorMatrix[53] and covers pixels from (86, 215).
					if(GUISettingss.floorMatrix[24*i+j]!=0){
						myColors = myTexture.GetPixels(43*i, 43*j, 43, 43);
						holeColors = holes[GUISettingss.floorMatrix[24*i+j]-1].GetPixels();
						for(k=0;k<holeColors.Length;k=k+1)
							myColors[k].a=Mathf.Min(myColors[k].a, holeColors[k].a);
						myTexture.SetPixels(43*i, 43*j, 43, 43, myColors);
					}
				}
			}
			myTexture.Apply();
			// Scales back to 512x1024 before display.
			scaler.Bilinear(myTexture, 512, 1024);
			while(!scaler.isFinished)
				yield return null;
			if(myOldTexture) Destroy(myOldTexture);
			myRenderer.material.mainTexture = myTexture;
			myRenderer.enabled = true;
			GUISettingss.isDecalCalculating = false;
			// Leaves after one pass, so the outer loop never repeats.
			yield break;
		}
	}
	public virtual void  ResetTexture (){
		if(myTexture) Destroy(myTexture);
		myRenderer.enabled = false;
		enableDecal=false;
	}
	public virtual void  SetDecalImage (Texture2D decImage){
		decalImg = decImage;
		enableDecal = true;
	}
}
