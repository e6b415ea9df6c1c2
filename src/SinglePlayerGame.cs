/*
 * Declares a component whose Start and Update callbacks are empty.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Serialization;





public class SinglePlayerGame : MonoBehaviour
{

    void Start()
    {

    }

    void Update()
    {

    }


}
