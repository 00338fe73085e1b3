/*
 * Bun piece that cooks like a patty. When it is placed on a plate that already holds a bun and
 * still has room, it shows its top-bun texture instead.
 */
using UnityEngine;

public class BurgerGameBun : BurgerGameBurger
{
	public Transform textureCookedBurgerTop;

	public override void Initialize ()
	{
		textureCookedBurgerTop.renderer.enabled = false;
		
		base.Initialize();
	}

	public override void HandleMovedToPlate ()
	{
		if(lastActivePlate.MoreIngredientsAllowed() && lastActivePlate.Contains(Ingredient.Bun)) {
			textureRaw.renderer.enabled = false;
			textureCooked.renderer.enabled = false;
			textureBurned.renderer.enabled = false;
			textureCookedBurgerTop.renderer.enabled = true;
		}
		
		base.HandleMovedToPlate ();
	}
}
