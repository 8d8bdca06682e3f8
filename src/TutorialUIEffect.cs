/*
 * Removes its own GameObject from the scene when End is called.
 */
using UnityEngine;

public class TutorialUIEffect : MonoBehaviour
{
    public void End ()
    {
        Object.Destroy( gameObject );
    }
}
