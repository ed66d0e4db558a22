using UnityEngine;

public class ShopBuyCountPanelChecker : MonoBehaviour
{
    void Start()
    {
        UIInput input = GetComponent<UIInput>();
        input.onChange.Add(new EventDelegate(OnChangeCallback));
    }

    void Update()
    {

    }

    /// <summary>
    /// Runs on every edit and keeps the typed value between 1 and 100. Writing input.value again
    /// here makes the input show the clamped number, and the panel's arrows go on from it. An
    /// empty field or a lone minus sign is left as it is while typing.
    /// </summary>
    void OnChangeCallback()
    {
        UIInput input = GetComponent<UIInput>();
        int count;
        if (!int.TryParse(input.value, out count)) return;

        if (count <= 0)
        {
            count = 1;
        }
        else if (count > 100)
        {
            count = 100;
        }
        input.value = count.ToString();
        ShopBuyCountPanel.count = count;
    }
}
