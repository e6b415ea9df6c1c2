using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Mouse-driven avatar choice: hover highlights, click picks by collider name, and Play stores the
/// name and loads scene index 1.
/// </summary>
public class PickAvatar : MonoBehaviour
{
	public GameObject[] avatars;
	public string avatarName = string.Empty;
	public Transform settings;

	bool isAvatarSelected;
	bool done = false;



	void Start()
	{
		if (avatars.Length == 0) {
			Debug.LogError ("No Avatars added.  Check the Avatars gameobject!");
		}
	}


    // Update is called once per frame
    void Update()
    {
		if(Input.GetMouseButtonDown(0))
		{
			Debug.Log("Clicked");
			// Only an avatar's collider is taken as the choice, by name.
			checkAvatarSelection();

			// Once a name is set it stays set until Back, so later clicks that hit nothing hide the
			// avatars again.
			if(avatarName != string.Empty)
			{
				hideAvatars();
				isAvatarSelected = true;
			}
		}

		highlightAvatar ();
    }

	void checkAvatarSelection()
	{
		RaycastHit hit;
		Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
		if (Physics.Raycast(ray, out hit) && System.Array.IndexOf(avatars, hit.collider.gameObject) >= 0)
		{
			avatarName = hit.collider.gameObject.name;
		}
	}

	void hideAvatars ()
	{
		int avatarLength = avatars.Length;
		Debug.Log ("Chosen Avatar: " + avatarName);
		Debug.Log ("Number of Avatars: " + avatarLength);

		for (int i = 0; i < avatarLength; i++) {
			if (avatars[i].name != avatarName) {
				avatars [i].SetActive (false);
				Debug.Log("Disable: " + avatars[i].name);
			}
		}

	}

	void highlightAvatar() {
		int avatarLength = avatars.Length;

		for (int i = 0; i < avatarLength; i++) {
			// Every avatar needs a Highlighted component, or this throws each frame.
			avatars [i].gameObject.GetComponent<Highlighted> ().SetHighlighted (false);
		}

		RaycastHit hit;
		Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
		// Only objects with a Highlighted component, the avatars, light up.
		if (Physics.Raycast(ray, out hit) && hit.collider.gameObject.GetComponent<Highlighted> () != null)
		{
			hit.collider.gameObject.GetComponent<Highlighted> ().SetHighlighted (true);
		}
	}

	void OnGUI()
	{
		if (isAvatarSelected && !done)
		{
			if(GUI.Button(new Rect(10f, 70f, 50f, 30f), "Play"))
			{
				Debug.Log("Clicked Play");
				// The flag stops the buttons from acting again before the scene change completes.
				done = true;

				settings.GetComponent<AvatarSettings>().setName(avatarName);

				SceneManager.LoadScene(1);
			}

			if(GUI.Button(new Rect(10f, 110f, 50f, 30f), "Back"))
			{
				Debug.Log("Clicked Back");
				isAvatarSelected = false;
				avatarName = string.Empty;


				int avatarLength = avatars.Length;
				// Back shows all avatars again.
				for (int i = 0; i < avatarLength; i++) {
						avatars [i].SetActive (true);
				}
			}
		}
	}
}
