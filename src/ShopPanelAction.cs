/*
 * Attached to shop buttons, tab flags and list rows, it forwards each NGUI click to
 * ShopPanel.instance, choosing the action by the clicked object's name.
 */
using System;
using UnityEngine;

public class ShopPanelAction : MonoBehaviour
{

    void Start()
    {
    }

    void Update()
    {
    }

    void OnClick()
    {
        // Routing depends only on the GameObject name, so renaming a button in a prefab changes
        // what it does.
        switch (transform.name)
        {
            case "PanelA":
                ShopPanel.instance.enter();
                break;
            case "PanelB":
                ShopPanel.instance.quit();
                break;
            case "Flag1":
                ShopPanel.instance.selectPage(0);
                break;
            case "Flag2":
                ShopPanel.instance.selectPage(1);
                break;
            case "Flag3":
                ShopPanel.instance.selectPage(2);
                break;
            case "SwitchTitle":
                ShopPanel.instance.changeModel();
                break;
            case "CloseButton":
                ShopPanel.instance.quit();
                break;
            default:
                if (transform.name.StartsWith("Item"))
                {
                    // Rows named ItemNN map back to a zero-based index: "Item05" gives 5-1 = 4,
                    // which is then selected and scrolled into view.
                    ShopPanel.instance.index = int.Parse(transform.name.Substring(4)) - 1;
                    ShopPanel.instance.updateShopItemSelected();
                }
                break;
        }
    }

}
