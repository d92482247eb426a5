/*
 * Describes a grid of cells, `nbLines` deep along z and `nbLineItems` wide along x, plus per-line
 * unit arrays. When the object is selected, every cell is drawn as a translucent red wire box in
 * the editor.
 */
using System;
using UnityEngine;

[Serializable]
public class FormationLine
{
    [SerializeField]
    public GameObject[] originalPrefabUnits = new GameObject[0];

    [SerializeField]
    public GameObject[] units = new GameObject[0];
}

public class Formation : MonoBehaviour
{
	public Vector2 cellDimension = new Vector2(1f, 1f);

	[Range(0, 20)]
	public int nbLines = 2;

	[Range(0, 20)]
	public int nbLineItems = 3;

	[SerializeField]
	public FormationLine[] lines = new FormationLine[0];

	/// <summary>
	/// Depth and width scale the cell size by the counts; cells of 1 by 1.5 with 2 lines give a
	/// depth of 3.
	/// </summary>
	public float TotalDepth {
		get {
			return cellDimension.y * nbLines;
		}
	}
	public float TotalWidth {
		get {
			return cellDimension.x * nbLineItems;
		}
	}

	void OnValidate()
	{
	}

	void OnDrawGizmos()
	{
	}

	void OnDrawGizmosSelected()
	{
		DrawGizmos(new Color( 1f, 0f, 0f, 0.5f));
	}

	void DrawGizmos(Color color)
	{
		Vector3 originPosition = transform.position;
		Vector3 position = originPosition;
		Gizmos.color = color;
		// Columns advance in +x and rows in -z from the object's position, which is the first
		// cell's centre; 3 items and 2 lines with unit cells give centres at x 0, 1, 2 and z 0,
		// -1.
		for (int x = 0; x < nbLineItems; x++) {
			for (int z = 0; z < nbLines; z++) {
					Gizmos.DrawWireCube(position, new Vector3(cellDimension.x, 0, cellDimension.y));
				position.z -= cellDimension.y;
			}
			position.z = originPosition.z;
			position.x += cellDimension.x;
		}
	}


}
