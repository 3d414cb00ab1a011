/*
 * Maps actions of type T to Xbox 360 gamepad buttons and axes, keeping a separate table for each.
 * MapButton and MapAxis forward directly to those tables.
 */
namespace Engine.Input.Devices.XBox360
{
	public class Xbox360ControllerInputMappings<T> : InputMappings<IXbox360Gamepad>
	{
		public Xbox360ControllerInputMappings()
		{}
		
		public Xbox360ControllerInputMappings(IXbox360Gamepad device)
			: base(device)
		{}
		
		public InputMapping<T, Button> Buttons = new InputMapping<T, Button>();
		public InputMapping<T, Axis> Axis = new InputMapping<T, Axis>();
	
		public void MapButton(T action, Button button)
		{
			Buttons.Map(action, button);
		}

		public void MapAxis(T action, Axis axis)
		{
			this.Axis.Map(action, axis);
		}
	}
}
