using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Events;

/// <summary>
/// Persists across scene loads; the first access to Instance creates it from the
/// "Prefabs/LevelManager" resource if none exists yet.
/// </summary>
public class LevelManager : MonoBehaviour
{
    private static LevelManager instance;
    public static LevelManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = Instantiate(Resources.Load("Prefabs/LevelManager") as GameObject).GetComponent<LevelManager>();
            }
            return instance;
        }
    }
    public string CurrentSceneName { get { return SceneManager.GetActiveScene().name; } }
    public bool LoadedIntoFirstSolarSystem { get; set; }
    public bool PositioningPlayerInNewSolarSystem { get; set; }

    public void TransitionToOrFromTitle(string scene)
    {
        SceneManager.LoadScene(scene);
        LoadedIntoFirstSolarSystem = false;
    }

    public void TransitionToSolarSystem(string scene, PositionAndRotation shipExitLocation)
    {
        // Stays true from before the load until one frame after the ship is placed, so other code
        // can tell positioning is still in progress.
        PositioningPlayerInNewSolarSystem = true;

        // save data so that our CelestialBodyActivator is setting the correct stuff
        SaveDataStore.SavePlayerData(true, null, false);
        // Player data is saved before the load so the new scene reads the state for this jump.
        SceneManager.LoadScene(scene);

        // Yield at end of frame so we can set up FloatingOriginTransform to the correct state
        this.OnEndOfFrame(() =>
        {
            // Both stored positions are zeroed so the new system starts from its own origin rather
            // than the previous system's offset.
            InventoryDataManager.BankedPlayerPosition = Vector3.zero;
            InventoryDataManager.FloatingOriginPlayerPosition = Vector3.zero;
            PlayerShip.Instance.transform.position = shipExitLocation.Position;
            PlayerShip.Instance.transform.rotation = shipExitLocation.Rotation;
            // One more frame is waited so the floating origin has applied the new position before
            // the flag is cleared.
            this.OnEndOfFrame(() =>
            {
                // Once FloatingOrigin has moved the player's position to be correct, positioning is done
                PositioningPlayerInNewSolarSystem = false;
            }, 1);
        }, 2);
    }

    void Awake()
    {
        DontDestroyOnLoad(this.gameObject);
    }
}
