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
    /// here makes the input show the clamped number.
    /// </summary>
    void OnChangeCallback()
    {
        UIInput input = GetComponent<UIInput>();
        int count = int.Parse(input.value);

        if (count <= 0)
        {
            count = 1;
        }
        else if (count > 100)
        {
            count = 100;
        }
        input.value = count.ToString();
    }
}
