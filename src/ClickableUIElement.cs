/*
 * An invisible UI Graphic: it emits an empty mesh and ignores dirty calls.
 */
using UnityEngine;
using UnityEngine.UI;

public class ClickableUIElement : Graphic {

	public override void SetMaterialDirty(){
		return;
	}

	public override void SetVerticesDirty(){
		return;
	}
	
	protected override void OnPopulateMesh(VertexHelper vh)
	{
		vh.Clear();
	}

}
