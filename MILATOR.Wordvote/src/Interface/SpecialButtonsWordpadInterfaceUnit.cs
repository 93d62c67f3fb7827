/*
 * Builds a wordpad interface unit with up to two labelled buttons, one bound to the Left key and
 * one to the Right key. For each label given, the constructor makes a tiny white text string and a
 * button sprite. It then records creation steps on one broadcast: the dull and bright palettes,
 * the button images, and then the text sprites. With both labels, one bitmap is made for the left
 * button and duplicated for the right; with one label, a single image carrying its own key action
 * is made.
 */
using System;
using MILATOR.Response.Wordpad.Interface;
using MILATOR.Response.Wordpad.Interface.Image;
using MILATOR.Response.Wordpad.Interface.Units;

namespace MILATOR.Wordvote.Interface {
	/// <summary>
	/// A single unit
	/// </summary>
	public class SpecialButtonsWordpadInterfaceUnit : WordpadInterfaceUnit {

		private WordpadString leftString;
		private WordpadString rightString;
		public ResourceReference LeftButton { get; private set; }
		public ResourceReference RightButton { get; private set; }
		public ResourceReference LeftText { get; private set; }
		public ResourceReference RightText { get; private set; }

		public SpecialButtonsWordpadInterfaceUnit(string left, string right) {
			bool haveLeft = left != null;
			bool haveRight = right != null;

			bool haveBoth = haveRight && haveLeft;
			// At least one label is required: two nulls throw, while one null leaves that side's
			// string and sprites null.
			if (!haveLeft && !haveRight) throw new ArgumentNullException();

			#region String-Creation
			if (haveLeft) {
				leftString = new WordpadString(left, ColourEnum.White, FontSizeEnum.Tiny, 160, 1, false);
				LeftButton = Sprite("spleftbutton");
			}

			if (haveRight) {
				rightString = new WordpadString(right, ColourEnum.White, FontSizeEnum.Tiny, 160, 1, false);
				RightButton = Sprite("sprightbutton");
			}
			#endregion

			#region Palettes
			ResourceReference dull = Palette("dull_pal");
			ResourceReference bright = Palette("bright_pal");
			#endregion

			#region Create Buttons
			CreateBroadcasts(1);

			if (haveBoth) {
				Broadcast.AddCreatePalette(dull, WordpadInterface.BlueButton.GetPalette());
				Broadcast.AddCreatePalette(bright, WordpadInterface.BlueButton.GetAlternativePalette());

				Broadcast.AddCreateBitmap(LeftButton, 1, 117, WordpadInterface.BlueButton.GetBitmap());
				// The right button copies the left button's bitmap rather than building its own,
				// at x 151 on the same row, 117.
				Broadcast.AddDuplicate(LeftButton, RightButton, 10 + 141, 117, false, false);

				//Highlight
				Broadcast.AddChangePalette(LeftButton, dull);
				Broadcast.AddChangePalette(RightButton, dull);

				// Each key swaps its button between the dull and bright palettes, which both
				// buttons start on.
				Broadcast.AddKeyAction(KeyEnum.Left, LeftButton, dull, bright);
				Broadcast.AddKeyAction(KeyEnum.Right, RightButton, dull, bright);

			} else if (haveLeft) {
				Broadcast.AddCreateImage(LeftButton, dull, bright, 1, 117, WordpadInterface.BlueButton, KeyEnum.Left);
			} else {
				Broadcast.AddCreateImage(RightButton, dull, bright, 10 + 141, 117, WordpadInterface.BlueButton, KeyEnum.Right);
			}
			#endregion

			#region Text
			if (haveLeft) {
				Broadcast.AddCreateText(LeftText = Sprite("splefttext"), leftString, 12, 115, false);
			}
			if (haveRight) {
				// Right-aligns the right text to end at x 148; a string 40 wide starts at x 108.
				Broadcast.AddCreateText(RightText = Sprite("sprighttext"), rightString, 148 - rightString.Width, 115, false);
			}
			#endregion
			Broadcast.DebugName = "specialButtons";
			AddMainEntryCalls();
		}
	}
}
