/*
 * Sets up the garage screen on Awake from the current skin, preparing the panel and showroom and
 * then hiding all three. Show and Hide switch this object and both parts together.
 */
using UnityEngine;
using Dralavel;

public class Garage : MonoBehaviour
{
    [SerializeField]
    private GaragePanel garagePanel;

    [SerializeField]
    private ShowRoom showRoom;

    private void Awake()
    {
        Prepare();
    }

    //準備します
    public void Prepare()
    {
        SkinInfo skinInfo = SingletonMonoBehaviour<SkinDataManager>.Instance.GetCurrentSkinInfo();

        //パネルの準備
        garagePanel.Prepare(skinInfo);

        //ショールームの準備
        showRoom.Prepare(skinInfo);

        Hide();
    }

    //シーンの表示
    public void Show()
    {
        gameObject.SetActive(true);
        garagePanel.Show();
        showRoom.Show();
    }

    //シーンの非表示
    public void Hide()
    {
        gameObject.SetActive(false);
        garagePanel.Hide();
        showRoom.Hide();
    }
}
