/*
 * Declares two enums, one listing the program's modes from intro through buy and one listing the
 * menu's four items.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace crosstown
{
	public enum mode_enum
	{
		intro,
		commissar_logo,
		title,
		menu,
		normal,
		endless,
		ending,
		credits,
		buy
	}
	/// <summary>
	/// With no access modifier this enum is internal, so unlike mode_enum it is usable only within
	/// its own assembly.
	/// </summary>
	enum menu_item_enum
	{
		normal,
		endless,
		buy,
		quit
	}
}
