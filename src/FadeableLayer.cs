using UnityEngine;

public class FadeableLayer : MonoBehaviour 
{
	SpriteRenderer[] childSprites;
	float[] childAlphas;
	public bool readyToUse;
	public float faded = -1;

	/// <summary>
	/// Sprites are cached after two Update calls, unless SetFadeAmount builds the list first.
	/// </summary>
	int waitForFrames = 2;
	float targetAlpha;
	float duplicateCalls;
	bool callable = true;
	Color workingColor;


	void Update () 
	{
		if(! readyToUse)
		{
			if (waitForFrames > 0)
				waitForFrames--;
			else
				GenerateSpriteList();
		}
	}
	
	public void GenerateSpriteList()
	{
		childSprites = GetComponentsInChildren<SpriteRenderer>(true);
		childAlphas = new float[childSprites.Length];
		for (int i = 0; i < childSprites.Length; i++)
		{
			// These alphas are the full-opacity reference that fades scale, e.g. fade 0.5 on alpha
			// 0.8 gives 0.4.
			childAlphas[i] = childSprites[i].color.a;
		}
		readyToUse = true;

	}
	
	public void SetFadeAmount(float fade)
	{

		//need to protect against double calls (seems to occur in the board where all pitch fade variants are set, prefer to not affect board code and implement it here)
		if(faded == fade)
		{
			// Repeats of the same value still apply until the count passes 5. After that they are
			// skipped until a different value arrives.
			if(duplicateCalls > 5)
				callable = false;
			else 
				duplicateCalls++;
		}
		else
		{
			duplicateCalls = 0;
			callable = true;
		}
		
		if (callable)
		{
			if(! readyToUse)
				GenerateSpriteList();
			
			if (fade < 0)
				fade = 0;
			if (fade > 1)
				fade = 1;
			
			
			for (int i = 0; i < childSprites.Length; i++)
			{
				workingColor = childSprites[i].color;
				workingColor.a = childAlphas[i] * fade;
				childSprites[i].color = workingColor;
				
				
				//as well as fading the children, turn them on and off if necessary
				if(childSprites[i].enabled == true)
				{
					if(fade == 0)
					{
						
						childSprites[i].enabled = false;
					}
				}
				else if(fade > 0)
				{
					
					childSprites[i].enabled = true;
				}
				
				
			}
			// Stores the clamped value, so repeated out-of-range input such as 1.5 never counts as
			// a duplicate.
			faded = fade;
		}
	}
}
