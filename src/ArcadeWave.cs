/*
 * Tracks the blocks of one arcade wave and reports when none remain. Awake gathers the direct
 * children that carry a Block, Update drops entries whose objects have been destroyed, and Cleared
 * reports an empty list. A wave with a PowerUpTutorial component is refilled from a prefab when
 * one block is left, so it keeps going.
 */
using UnityEngine;

public class ArcadeWave : MonoBehaviour {

    public System.Collections.Generic.List<GameObject> Blocks;
    public int waveID;
    private bool tutorialWave;

	// Use this for initialization
	void Awake () {
        foreach (Transform obj in transform)
        {
            if(obj.GetComponent<Block>())
            {
                Blocks.Add(obj.gameObject);
            }
        }
        if(GetComponent<PowerUpTutorial>())
        {
            tutorialWave = true;
            Debug.Log("tutorial wave");
        }
	}

    protected virtual void Update()
    {
        //eliminate blocks that have been destroyed over the course of the round
        Blocks.RemoveAll(item => item == null);
    }

	public virtual bool Cleared()
	{

        // Refilling at exactly one block raises the count before the check below, so a tutorial
        // wave returns false here.
        if(Blocks.Count == 1 && tutorialWave)
        {
            RefillBlocks();
        }
		return Blocks.Count == 0;
	}

    void RefillBlocks()
    {
       GameObject go = (GameObject)GameObject.Instantiate(Resources.Load("GameMode/TrainingWaves/TutorialBlocks"));
       foreach(Transform blockHolder in go.transform)
       {
            if(blockHolder.GetComponent<Block>())
            {
                Blocks.Add(blockHolder.gameObject);
            }
       }
    }

    public void HideBlocks()
    {
        for(int i =0; i < Blocks.Count; i++)
        {
            Blocks[i].SetActive(false);
        }     
    }
    public void ShowBlocks()
    {
        for(int i =0; i < Blocks.Count; i++)
        {
            Blocks[i].SetActive(true);
        }     
    }
}
