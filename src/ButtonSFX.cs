/*
 * Plays the chosen sound effect through the audio manager whenever the attached button is clicked,
 * adding that listener in Awake.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class ButtonSFX : MonoBehaviour
{
    [SerializeField] private SFX sfxToPlay;

    public void SetUpSFX()
    {
        GetComponent<Button>().onClick.AddListener(() =>
        {
            AudioManager.Instance.PlaySFX(sfxToPlay);
        });
    }

    private void Awake()
    {
        SetUpSFX();
    }
}
