using System;


namespace UtensilsPDN
{
    /// <summary>
    /// Represents a type of effect control
    /// </summary>
    public enum ControlType
    {
        /// <summary>
        /// Values are explicit and sequential from zero, so reordering or inserting members changes
        /// the number of every later control type.
        /// </summary>
        CheckBox = 0x00,

        IntegerSlider = 0x01,

        DropDownList = 0x02,

        RadioButtonList = 0x03,

        IncrementButton = 0x04,

        DoubleSlider = 0x05,

        AngleChooser = 0x06,

        AngleChooser360 = 0x07,

        TextBox = 0x08,

        MultiLineTextBox = 0x09,

        ColorWheel = 0x0a,

        PanSlider = 0x0b,

        RollRotateControl = 0x0c,

        BlendOpTypes = 0x0d,

        FontNames = 0x0e,
    }

    /// <summary>
    /// Enumerates the types of match rules available between settings and what
    /// an associated UI control will provide.
    /// </summary>
    public enum MatchRuleType
    {
        /// <summary>
        /// Members take implicit values in declaration order, so insert new rule types at the end
        /// to keep existing numbers.
        /// </summary>
        Boolean,
        Integer,
        ListValue,
        Double,
        String,
        ColorBgra,
        DoubleVector,
        DoubleVector3,
        BinaryPixelOp,
        FontFamily,
    }
}
