/*
 * Returns a random object from a serialized array whose CylinderInfo ObjectID equals the requested
 * ID, and refills one shared list on each call to do so.
 */
using System.Collections.Generic;
using UnityEngine;

public class CylinderList : MonoBehaviourSingleton<CylinderList>
{
    [SerializeField]
    GameObject[] cylinderList;

    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    public GameObject GetBlock(string objectID)
    {
        blockList.Clear();

        for(int i = 0; i < cylinderList.Length; i++)
        {
            if(cylinderList[i].GetComponent<CylinderInfo>().ObjectID == objectID)
                blockList.Add(cylinderList[i]);
        }

        // Random.Range with ints excludes its upper bound, so three matches give index 0, 1 or 2;
        // no match gives null.
        if(blockList.Count > 0)
            return blockList[Random.Range(0, blockList.Count)];
        
        return null;
    }

    List<GameObject> blockList = new List<GameObject>();
}
