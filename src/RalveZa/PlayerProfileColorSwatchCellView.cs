/*
 * Radio-button cell that shows one color swatch. Init stores the swatch and marks the cell dirty,
 * and UpdateValues copies the swatch color onto the background and glow sprites.
 */
using UnityEngine;

namespace RalveZa {
	[RequireComponent(typeof(UIWidget))]
	[ExecuteInEditMode]
	public class PlayerProfileColorSwatchCellView : BaseRadioButtonView {
        public ColorSwatch colorSwatch;

        public UISprite bgSprite;
		public UISprite bgGradientSprite;
        public UISprite outerGlowSprite;

        public BasePresentableView presentable {
			get {
				return baseButton.presentableView;
			}
		}

        public void Init(ColorSwatch colorSwatch)
        {
            this.colorSwatch = colorSwatch;
            isDirty = true;
        }

        public override void UpdateValues()
        {
            bgSprite.color = this.colorSwatch.color;
            bgGradientSprite.color = this.colorSwatch.color;
            // The glow takes the swatch's red, green and blue but keeps its own alpha, so the
            // transparency set on the sprite is kept.
            outerGlowSprite.color = new Color(this.colorSwatch.color.r, this.colorSwatch.color.g, this.colorSwatch.color.b, outerGlowSprite.color.a);			
        }
    }
}
