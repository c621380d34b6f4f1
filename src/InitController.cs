/*
 * The init scene controller. Start refreshes currency, reads the Facebook switch, and replaces the
 * sale and offer lists from remote config JSON. It then asks SongItemData to load. Update loads
 * 1.Home every frame while loadedSongData is true.
 */
using UnityEngine;

public class InitController : MonoBehaviour
{
    public static InitController Instance;
    public bool loadedSongData;

    void Awake()
    {
        if (Instance == null)
            Instance = this;
    }

    void Start()
    {
        UISupport.Instance.ShowCurrency();
        GSetting.IsActiveFacebook = RemoteCfg.GetBool(RemoteKey.ActiveFacebook);

        // The list is cleared first, so running Start again does not duplicate entries.
        GSetting.ListGlobalSale.Clear();
        JSONObject globalSale = new JSONObject(RemoteCfg.GetString(RemoteKey.GlobalSale));
        for (int i = 0; i < globalSale.Count; i++)
        {
            GSetting.ListGlobalSale.Add(new GlobalSaleItem(globalSale[i]));
        }
        GSetting.ListSpecialOffer.Clear();
        JSONObject specialOffer = new JSONObject(RemoteCfg.GetString(RemoteKey.SpecialOffer));
        for (int i = 0; i < specialOffer.Count; i++)
        {
            GSetting.ListSpecialOffer.Add(new SpecialOfferItem(specialOffer[i]));
        }

        SongItemData.Instance.LoadData();
    }

    void Update()
    {
        if (loadedSongData)
        {
            UISupport.Instance.LoadLevel("1.Home");
        }
    }
}
