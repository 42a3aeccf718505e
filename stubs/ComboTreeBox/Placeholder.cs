namespace DropDownControls { }
