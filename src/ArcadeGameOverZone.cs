/*
 * Watches the nearest block each frame and, once it reaches z -40 or less, turns on an alert zone
 * whose animation and sound speed up in three steps as the block comes closer. A block entering
 * this trigger ends the game. EndlessMode selects whether the nearest block and the game-over call
 * come from BlockGenerator and ArcadeModeEndless or from ArcadeMode's current wave. Outside play
 * the alert is switched off.
 */
using UnityEngine;

public class ArcadeGameOverZone : MonoBehaviour {

	public GameObject AlertZone;
	public Animator AR;
	public BlockGenerator BlockGen;
	public bool EndlessMode;
	/// <summary>
	/// Cached on the first frame of play and refetched only once it compares equal to null, as a
	/// destroyed Transform does in Unity.
	/// </summary>
	private Transform ClosestBlock;

	/// <summary>
	/// Thresholds on z, where more negative means closer: -40 turns the alert on, -45 and -48 raise
	/// its speed.
	/// </summary>
	private static float SpeedZone1 = -40f;
	private static float SpeedZone2 = -45f;
	private static float SpeedZone3 = -48f;
	/// <summary>
	/// Each value is used both as the Animator speed and as the AudioSource pitch, so blinking and
	/// tone rise together.
	/// </summary>
	private static float BlinkSpeed1 = 0.5f;
	private static float BlinkSpeed2 = 1f;
	private static float BlinkSpeed3 = 1.5f;

	void Update()
	{
		if (EndlessMode)
		{
			if(Singleton<ArcadeModeEndless>.I.InGame()) 
			{
				// On the frame the block is fetched its position is not tested; the check begins
				// next frame.
				if(ClosestBlock == null)
					ClosestBlock = BlockGen.GetZeroBlock();
				else if(ClosestBlock.position.z <= SpeedZone1)
					SetAnimationSpeed();
				else if(AlertZone.activeSelf)
					AlertZone.SetActive(false);
				
			}
			else if(AlertZone.activeSelf)
				AlertZone.SetActive(false);
		}
		else
		{
			if(Singleton<ArcadeMode>.I.PlayingWave) {
				if(ClosestBlock == null)
					ClosestBlock = Singleton<ArcadeMode>.I.CurrentWave.Blocks[0].transform;
				else if(ClosestBlock.position.z <= SpeedZone1)
					SetAnimationSpeed();
				else if(AlertZone.activeSelf)
					AlertZone.SetActive(false);
				else if(AlertZone.activeSelf) 
					AlertZone.SetActive(false);
			}
			else if(AlertZone.activeSelf)
					AlertZone.SetActive(false);
			

		}
		
	}

	/// <summary>
	/// Any collider carrying a Block component ends the game; other colliders are ignored.
	/// </summary>
	void OnTriggerEnter(Collider other)
	{
		Block block = other.gameObject.GetComponent<Block>();
		// a block hit the game over zone
		if(block != null)
		{
			if(EndlessMode)
			{
				Singleton<ArcadeModeEndless>.I.GameOver();
			}
			else 
			{
				Singleton<ArcadeMode>.I.GameOver();
			}
		}
	}

	void SetAnimationSpeed()
	{
		AlertZone.SetActive(true);
		// A block at z -46 fails the -48 test but passes -45, so speed and pitch become 1.
		if(ClosestBlock != null && ClosestBlock.position.z <= SpeedZone3)
		{
				AR.speed = BlinkSpeed3;
				AlertZone.GetComponent<AudioSource>().pitch = BlinkSpeed3;
		}
		else if(ClosestBlock != null && ClosestBlock.position.z <= SpeedZone2)
		{
				AR.speed = BlinkSpeed2;
				AlertZone.GetComponent<AudioSource>().pitch = BlinkSpeed2;
		}
		else
		{
				AR.speed = BlinkSpeed1;
				AlertZone.GetComponent<AudioSource>().pitch = BlinkSpeed1;
		}
	}
}
