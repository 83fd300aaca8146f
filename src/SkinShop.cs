/*
 * A shop whose item use changes the player's model.
 */
using UnityEngine;
using Dralavel;
using Dralavel.Skin;

public class SkinShop : Shop
{
    [SerializeField]
    private PlayerModel playerModel = null;

    public override void UseItem()
    {
        playerModel.ChangeModel();
    }
}
