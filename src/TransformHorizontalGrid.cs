/*
 * Lays out the children in a row on local x, each one width plus space further right than the
 * last. It runs from the context menu, or in Awake when enabled. It also runs in edit mode.
 */
using UnityEngine;

[ExecuteInEditMode]
public class TransformHorizontalGrid : MonoBehaviour
{

	public enum align
	{
		Left,
		Right,
		Center
	};

	public bool keepOriginalY = false;
	public bool useRepositionAwake = false;
	public align alignType;

	public int width = 50;

	public int space = 50;

	void Awake ()
	{
		if(useRepositionAwake)
			RepositionNow ();
	}
	
	[ContextMenu("Reposition Now")]
	public void RepositionNow()
	{
		// Inspector values are in hundredths, so 50 means 0.5 local units.
		float width_ = width * 0.01f;
		float space_ = space * 0.01f;
		float offset = 0;
		var count = transform.childCount;

		switch (alignType) 
		{
			case align.Center:
				// Centers the row: 3 children with width and space 50 give offset -0.5 - 0.5 = -1,
				// so x = -1, 0, 1.
				offset = -((count-1) * width_ * 0.5f) - (count-1) * space_ * 0.5f;
				break;
			case align.Left:
				offset = 0;
				break;
			case align.Right:
				// Starts far enough left that the last child ends at x 0.
				offset = (-width_ - space_) * (count - 1);
				break;
		}

		if(keepOriginalY)
		{
			for (int i = 0; i < count; ++i)
			{
				transform.GetChild(i).localPosition = new Vector3(offset, transform.GetChild(i).localPosition.y, transform.GetChild(i).localPosition.z);
				offset += width_ + space_;
			}
		}
		else
		{
			for (int i = 0; i < count; ++i)
			{
				// Without keepOriginalY, y and z are reset to 0.
				transform.GetChild(i).localPosition = new Vector3(offset, 0, 0);
				offset += width_ + space_;
			}
		}

	}
}
