using UnityEngine;

public class Stage01 : Stage {

	public Stage01()
	{
	}
}
