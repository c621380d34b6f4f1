using UnityEngine;

//the shop screen, a tab a ShopType
public class ShopManager : MonoBehaviour
{
    public static ShopManager Instance;
    public Transform tabs;
    ShopType currShop = ShopType.FREE;

    void Awake()
    {
        if (Instance == null)
            Instance = this;
    }

    public void ShowShop(ShopType type)
    {
        currShop = type;
        for (int i = 0; i < tabs.childCount; i++)
        {
            tabs.GetChild(i).gameObject.SetActive(tabs.GetChild(i).name == type.ToString());
        }
        CheckShow3DBall();
    }

    public void ReloadCurrShop()
    {
        ShowShop(currShop);
    }

    //the 3D ball stands on the treasure shop
    public void CheckShow3DBall()
    {
        View3DBall.Instance.ball.SetActive(currShop == ShopType.TREASURE);
    }

    //the shop holds no pooled items to give back before a song
    public void BackupItem()
    {
    }
}
