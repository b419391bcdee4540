/*
 * Holds per-vehicle settings assigned in the Inspector. In the game manager, only the shadow
 * fields are read: during the intro it swaps the shadow texture.
 */
using UnityEngine;

public class MyVehicleProp : MonoBehaviour
{
    public int vehId;
    public int price;
    public bool isUnlocked = false;
    public float maxSpeed = 150.0f;
    public float handling = 6.0f;
    public float brake = 6.0f;
    public bool isNOS = false;
    public GameObject body;
    public GameObject playerChar;
    public int colorId = 0;
    public GameObject shadow;
    /// <summary>
    /// When shadowTexture2 is assigned, the intro replaces this material's main texture with it.
    /// </summary>
    public Material shadowMaterial;
    public Texture shadowTexture1;
    public Texture shadowTexture2;
    public float height = 0.0f;
    public Material vehMaterial;
    public Texture[] vehTextures;
    public GameObject refSitPos;
    public GameObject refStandPos;
    public GameObject PassengerCam;
    public GameObject[] camViews;
    public bool isCharAvailable;
    public bool isColorChangeable;
    public bool isDoorAvailable = false;
    public GameObject vehDoor;
    public bool isPassengerPick = false;
    public GameObject[] hideObjs;
}
