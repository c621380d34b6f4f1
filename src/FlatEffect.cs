/*
 * Animates currency icons. ReceiveCurrency starts a coroutine that creates a temporary Image under
 * this object and moves it from source to target in local space over half a second. It then
 * destroys the image and refreshes the header amounts. WorldToAnimationPos scales screen pixels to
 * the 1080×1920 design space.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class FlatEffect : MonoBehaviour
{
    public static FlatEffect Instance;
    const float flyTime = 0.5f;

    void Awake()
    {
        if (Instance == null)
            Instance = this;
    }

    public static Vector3 WorldToAnimationPos(Vector3 screenPos)
    {
        // On a screen 540 pixels wide, x 270 becomes 540.
        return new Vector3(screenPos.x * GSetting.ScreenWidth / Screen.width, screenPos.y * GSetting.ScreenHeight / Screen.height, 0);
    }

    //a currency icon flies from source to target, then the header shows the player's amounts
    public void ReceiveCurrency(Vector3 targetPos, Vector3 sourcePos, Transform bar, Currency currency)
    {
        StartCoroutine(_ReceiveCurrency(targetPos, sourcePos, bar, currency));
    }

    IEnumerator _ReceiveCurrency(Vector3 targetPos, Vector3 sourcePos, Transform bar, Currency currency)
    {
        GameObject icon = new GameObject("Fly" + currency);
        icon.transform.SetParent(transform);
        icon.AddComponent<Image>().sprite = UISupport.Instance.uiAtlas.GetSprite("icon_" + currency.ToString().ToLower());
        float t = 0;
        while (t < 1)
        {
            // On the last frame t can pass 1, but Vector3.Lerp clamps it, so the icon stops at the
            // target.
            t += Time.deltaTime / flyTime;
            icon.transform.SetLocalPosition(Vector3.Lerp(sourcePos, targetPos, t));
            yield return null;
        }
        Destroy(icon);
        UISupport.Instance.ShowCurrency();
    }
}
