/*
 * All of its Unity callbacks are empty, so clicking its object does nothing.
 */
using UnityEngine;

public class ShopBuyCountPanelAction : MonoBehaviour
{
    void Start()
    {

    }

    void Update()
    {

    }

    void OnClick()
    {
    }
}
