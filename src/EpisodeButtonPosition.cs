using UnityEngine;
using System.Collections.Generic;

public class EpisodeButtonPosition : MonoBehaviour {

	public int index;
	public GameObject prefab;
	public Transform parent;

	public List<ItemDef> ButtonPositions = new List<ItemDef>();
	public List<GameObject> Buttons = new List<GameObject>();
	[System.Serializable]
	public class ItemDef
	{
		public List<Vector3> ButtonMapPosition = new List<Vector3>();
	}

	public int idx = 1;

	void Update () {
		if(Input.GetKeyDown(KeyCode.I))
		{
			GameObject button = Instantiate(prefab);
			button.SetActive(true);
			button.transform.SetParent(parent);
			Vector2 v = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			button.transform.position = v;
			

			// Keeps the local x and y but sets z to -0.01, just in front of the parent.
			button.transform.localPosition = new Vector3(button.transform.localPosition.x,button.transform.localPosition.y,-0.01f);
			button.transform.GetChild(0).GetComponent<TextMesh>().text = idx.ToString();
			idx++;
			Buttons.Add(button);
		}
		else if(Input.GetKeyDown(KeyCode.S))
		{
			ButtonPositions[index].ButtonMapPosition.Clear();
			for(int i=0; i<Buttons.Count;i++)
			{
				ButtonPositions[index].ButtonMapPosition.Add(Buttons[i].transform.localPosition);
			}
			Buttons.Clear();
		}
	}
}
