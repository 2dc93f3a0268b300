/*
 * UI Graphic that clears its mesh and ignores dirty calls, so it draws nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class NonDrawingImage : Graphic
{
	public override void SetMaterialDirty() { }
	public override void SetVerticesDirty() { }

	protected override void OnPopulateMesh(VertexHelper vh)
	{
		vh.Clear();
	}
}
