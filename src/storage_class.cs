using System;
using System.IO;
using System.Xml.Serialization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;

namespace crosstown
{
	/// <summary>
	/// Keeps which levels are skippable on the storage device, and sends the player who chose BUY
	/// to the marketplace.
	/// </summary>
	public class storage_class
	{
		maingame_class parent;

		XmlSerializer serializer = new XmlSerializer(typeof(bool[]));

		public storage_class(maingame_class p)
		{
			parent = p;
		}

		string save_path()
		{
			StorageDevice device = Guide.EndShowStorageDeviceSelector(
				Guide.BeginShowStorageDeviceSelector((PlayerIndex)parent.starting_player, null, null));

			using (StorageContainer container = device.OpenContainer("crosstown"))
				return Path.Combine(container.Path, "level_skippable.xml");
		}

		/// <summary>
		/// No save yet is a fresh start; a save that cannot be read returns false.
		/// </summary>
		public bool load()
		{
			string path = save_path();
			if (!File.Exists(path))
				return true;

			try
			{
				using (FileStream stream = File.OpenRead(path))
					parent.level_skippable = (bool[])serializer.Deserialize(stream);
			}
			catch (Exception)
			{
				return false;
			}
			return true;
		}

		public void save()
		{
			using (FileStream stream = File.Create(save_path()))
				serializer.Serialize(stream, parent.level_skippable);
		}

		public void buy()
		{
			// Game1 calls this every frame while the mode is buy: the marketplace opens, and the
			// game goes back to the menu, once the button that chose BUY is up, so that press does
			// not choose again in the menu.
			if (GamePad.GetState((PlayerIndex)parent.starting_player).Buttons.A == ButtonState.Pressed || Keyboard.GetState().IsKeyDown(Keys.Z))
				return;
			Guide.ShowMarketplace((PlayerIndex)parent.starting_player);
			parent.parent.mode = mode_enum.menu;
		}
	}
}
