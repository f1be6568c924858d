/*
 * Applies a saved outfit to a character on start, choosing how by PlayerType. Mouse, Cat and Dog
 * read one material path from PlayerName+"Path". The parrot couple reads the name stored under
 * PlayerName and loads three materials from that folder.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class DressInit : MonoBehaviour
{
    public string PlayerName = "ParrotSkinOne";
    public string DefaultSkinName = "PlayerSkin1";
    public PlayerAniController.PlayerType PlayerType = PlayerAniController.PlayerType.ParrotCouple;

    public SkinnedMeshRenderer Body;
    public SkinnedMeshRenderer Tail;
    public SkinnedMeshRenderer Wings;

    //Girl
    [Header("Girl")]
    public SkinnedMeshRenderer EarRing;
    public SkinnedMeshRenderer Eyes;
    public SkinnedMeshRenderer Hair1;
    public SkinnedMeshRenderer Hair2;
    public SkinnedMeshRenderer Pants;
    public SkinnedMeshRenderer Shoes;
    public SkinnedMeshRenderer Top;


    void Start()
    {
        if (PlayerType == PlayerAniController.PlayerType.Mouse || PlayerType == PlayerAniController.PlayerType.Cat || PlayerType == PlayerAniController.PlayerType.Dog)
        {
            string SkinPath = PlayerPrefs.GetString(PlayerName + "Path", DefaultSkinName);
            // DefaultSkinName doubles as the Resources path when nothing has been saved.
            Body.material = Resources.Load<Material>(SkinPath);
        }
        else if (PlayerType == PlayerAniController.PlayerType.ParrotCouple)
        {
            string SkinPath = PlayerPrefs.GetString(PlayerName, DefaultSkinName);
            // The stored name is used as a Resources folder. With the field's default value this
            // loads "PlayerSkin1/Body", "PlayerSkin1/Wings" and "PlayerSkin1/Tail".
            Body.material = Resources.Load<Material>(SkinPath + "/Body");
            Wings.material = Resources.Load<Material>(SkinPath + "/Wings");
            Tail.material = Resources.Load<Material>(SkinPath + "/Tail");
        }
        else if (PlayerType == PlayerAniController.PlayerType.SweetGirl)
        {
           
        }
    }
}
