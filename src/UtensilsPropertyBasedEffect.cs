/*
 * Lets a Paint.NET property-based effect describe its controls once and reuse that description for
 * three jobs. ProcessControls is a struct whose mode decides what each control call does. In Add
 * mode it builds properties and enable/link rules through an AddControls object. In Configure mode
 * it sets UI options through ConfigureControls. In Get mode it copies values from a config token
 * into the caller's ref variables. PropertyBasedEffectEZ calls the derived class's
 * ProcessControlValues in each mode, and because the ID counter restarts on every mode switch, the
 * same sequence of control calls must run in every pass.
 */
namespace UtensilsPDN
{
  using PaintDotNet;
  using PaintDotNet.Effects;
  using PaintDotNet.IndirectUI;
  using PaintDotNet.PropertySystem;
  using System;
  using System.Diagnostics;
  using System.Drawing;
  using System.Drawing.Drawing2D;
  using System.Resources;
  using System.Runtime.CompilerServices;
  using System.Windows.Forms;

  #region Process Controls

  // ProcessControls is a class that stores a PropertyBasedEffect and its PropertyBasedEffectConfigToken,
  // and when using the ProcessControl methods, Add mode is used to create the controls using an AddControls
  // object, Configure mode is used to configure the UI controls using a ConfigureControls object and Get mode 
  // is used to get the controls values from a PropertyBasedEffectConfigToken using a GetControls object.
  public struct ProcessControls
  {
    /// <summary>
    /// Effect whose EnvironmentParameters supply the primary- and secondary-colour defaults; it is
    /// also handed to the AddControls and ConfigureControls objects.
    /// </summary>
    PaintDotNet.Effects.PropertyBasedEffect pbEffect;

    AddControls addControls;
    ConfigureControls configureControls;
    GetControls getControls;

    public enum Mode { Get, Configure, Add, Undefined }
    Mode mode;

    /// <summary>
    /// ID of the latest control call in the current pass. It starts at -1, so the first control
    /// gets 0, the second 1, and so on; resetting it in each Enable method is what makes the Nth
    /// call in one pass refer to the Nth property in another.
    /// </summary>
    int controlID;

    /// <summary>
    /// Starts in Add mode with a fresh AddControls; the GetControls and ConfigureControls created
    /// here are placeholders until EnableGetMode or EnableConfigureMode replaces them.
    /// </summary>
    public ProcessControls(PaintDotNet.Effects.PropertyBasedEffect pbEffect)
    {
      this.pbEffect = pbEffect;
      controlID = -1;
      getControls = new GetControls();
      configureControls = new ConfigureControls();
      mode = Mode.Add;
      addControls = new AddControls(pbEffect);
    }

    /// <summary>
    /// After this, each control call reads its value from this token, looked up by the control's
    /// ID.
    /// </summary>
    public void EnableGetMode(PropertyBasedEffectConfigToken token)
    {
      controlID = -1;
      mode = Mode.Get;
      getControls = new GetControls(token);
    }

    /// <summary>
    /// The ConfigureControls built here, and any decimal-place, step or decoration settings made on
    /// it, are discarded by the next EnableConfigureMode or EnableAddMode call.
    /// </summary>
    public void EnableConfigureMode(PropertyCollection propertyCollection)
    {
      controlID = -1;
      mode = Mode.Configure;
      configureControls = new ConfigureControls(pbEffect, propertyCollection);
    }

    /// <summary>
    /// Only the mode, the ID counter and configureControls change here; addControls is kept, so
    /// PropertyCollection still returns the collection built by the AddControls created in the
    /// constructor.
    /// </summary>
    public void EnableAddMode(PropertyCollection propertyCollection)
    {
      controlID = -1;
      mode = Mode.Add;
      configureControls = new ConfigureControls(pbEffect, propertyCollection);
    }

    public bool IsGetMode { get { return mode == Mode.Get; } }
    public bool IsConfigureMode { get { return mode == Mode.Configure; } }
    public bool IsAddMode { get { return mode == Mode.Add; } }

    // If Add mode, this returns the PropertyCollection created locally in the AddControls object;
    // otherwise this returns null
    public PropertyCollection PropertyCollection
    {
      get { return (mode == Mode.Add) ? addControls.PropertyCollection : null; }
    }

    // If Configure mode, this returns the ControlInfo created locally in the ConfigureControls
    // object; otherwise this returns null
    public ControlInfo ControlInfo
    {
      get { return (mode == Mode.Configure) ? configureControls.ControlInfo : null; }
    }
    
    //////////////////////////////////////////
    // ProcessControl methods
    //////////////////////////////////////////
    
    public int CheckBox(string displayName, ref bool control, bool defaultValue)
    {
      // Every control method follows this shape: advance the ID, then act by mode. Get writes only
      // the ref argument, Configure uses only displayName (and choices), and Add uses only the
      // default and bounds, so each argument matters in just one pass.
      ++controlID;
    
      switch (mode)
      {
        case Mode.Get:
          control = getControls.GetCheckBox(controlID);
          break;
          
        case Mode.Configure:
          configureControls.ConfigureCheckBox(controlID, displayName);
          break;
          
        // Mode.Undefined, which no Enable method sets, also lands here through default.
        case Mode.Add:
        default:
          addControls.AddCheckBox(controlID, defaultValue);
          break;
      }
      
      // The ID is returned in every mode so later rule and link calls in the same pass can name
      // this control.
      return controlID;  
    }

    /// <summary>
    /// The variable's current value becomes the default, so in Add mode whatever the caller's field
    /// holds at that moment is what the property starts with.
    /// </summary>
    public int CheckBox(string displayName, ref bool control)
    {
      return CheckBox(displayName, ref control, control);
    }
    
    /// <summary>
    /// min and max reach only AddIntegerSlider; in Get and Configure mode they are ignored.
    /// </summary>
    public int IntegerSlider(string displayName, ref int control, int defaultValue, int min, int max)
    {
      ++controlID;
    
      switch (mode)
      {
        case Mode.Get:
          control = getControls.GetIntegerSlider(controlID);
          break;
          
        case Mode.Configure:
          configureControls.ConfigureIntegerSlider(controlID, displayName);
          break;
          
        case Mode.Add:
        default:
          addControls.AddIntegerSlider(controlID, defaultValue, min, max);
          break;
      }
      
      return controlID;  
    }

    public int IntegerSlider(string displayName, ref int control, int min, int max)
    {
      return IntegerSlider(displayName, ref control, control, min, max);
    }

    /// <summary>
    /// The default is the primary colour's alpha, read when the call runs, within 0–255; a primary
    /// colour with alpha 128 gives a slider default of 128.
    /// </summary>
    public int IntegerSliderDefaultPrimaryAlpha(string displayName, ref int control)
    {
      return IntegerSlider(displayName, ref control, pbEffect.EnvironmentParameters.PrimaryColor.A, 0, 255);
    }

    /// <summary>
    /// Same as above but taking its default from the secondary colour's alpha.
    /// </summary>
    public int IntegerSliderDefaultSecondaryAlpha(string displayName, ref int control)
    {
      return IntegerSlider(displayName, ref control, pbEffect.EnvironmentParameters.SecondaryColor.A, 0, 255);
    }

    /// <summary>
    /// Add mode passes only choices.Length, while Configure mode passes the strings themselves, so
    /// both passes must give the same number of choices for the control to match its labels.
    /// </summary>
    public int DropDownList(string displayName, ref int control, int defaultValue, params string[] choices)
    {
      ++controlID;
    
      switch (mode)
      {
        case Mode.Get:
          control = getControls.GetDropDownList(controlID);
          break;
          
        case Mode.Configure:
          configureControls.ConfigureDropDownList(controlID, displayName, choices);
          break;
          
        case Mode.Add:
        default:
          addControls.AddDropDownList(controlID, defaultValue, choices.Length);
          break;
      }
      
      return controlID;  
    }

    public int DropDownList(string displayName, ref int control, params string[] choices)
    {
      return DropDownList(displayName, ref control, control, choices);
    }
    
    /// <summary>
    /// Same shape as DropDownList: the count of choices defines the property in Add mode, the
    /// strings label it in Configure mode.
    /// </summary>
    public int RadioButtonList(string displayName, ref int control, int defaultValue, params string[] choices)
    {
      ++controlID;

      switch (mode)
      {
        case Mode.Get:
          control = getControls.GetRadioButtonList(controlID);
          break;
          
        case Mode.Configure:
          configureControls.ConfigureRadioButtonList(controlID, displayName, choices);
          break;
          
        case Mode.Add:
        default:
          addControls.AddRadioButtonList(controlID, defaultValue, choices.Length);
          break;
      }
      
      return controlID;  
    }

    public int RadioButtonList(string displayName, ref int control, params string[] choices)
    {
      return RadioButtonList(displayName, ref control, control, choices);
    }

    /// <summary>
    /// min and max take effect only in Add mode, through AddIncrementButton.
    /// </summary>
    public int IncrementButton(string displayName, ref int control, int defaultValue, int min, int max)
    {
      ++controlID;

      switch (mode)
      {
        case Mode.Get:
          control = getControls.GetIncrementButton(controlID);
          break;

        case Mode.Configure:
          configureControls.ConfigureIncrementButton(controlID, displayName);
          break;

        case Mode.Add:
        default:
          addControls.AddIncrementButton(controlID, defaultValue, min, max);
          break;
      }

      return controlID;
    }

    /// <summary>
    /// Range is 0 to Int32.MaxValue, so the counter can never go negative.
    /// </summary>
    public int IncrementButtonFullCount(string displayName, ref int control, int defaultValue)
    {
      return IncrementButton(displayName, ref control, defaultValue, 0, Int32.MaxValue);
    }

    public int IncrementButton(string displayName, ref int control, int min, int max)
    {
      return IncrementButton(displayName, ref control, control, min, max);
    }

    public int IncrementButtonFullCount(string displayName, ref int control)
    {
      // Uses the variable's current value as default with the full 0 to Int32.MaxValue range.
      return IncrementButton(displayName, ref control, control, 0, Int32.MaxValue);
    }
    
    /// <summary>
    /// The double bounds are used only when the property is created in Add mode.
    /// </summary>
    public int DoubleSlider(string displayName, ref double control, double defaultValue, double min, double max)
    {
      ++controlID;
    
      switch (mode)
      {
        case Mode.Get:
          control = getControls.GetDoubleSlider(controlID);
          break;
          
        case Mode.Configure:
          configureControls.ConfigureDoubleSlider(controlID, displayName);
          break;
          
        case Mode.Add:
        default:
          addControls.AddDoubleSlider(controlID, defaultValue, min, max);
          break;
      }
      
      return controlID;  
    }

    public int DoubleSlider(string displayName, ref double control, double min, double max)
    {
      return DoubleSlider(displayName, ref control, control, min, max);
    }
    
    /// <summary>
    /// The default is used only in Add mode; Get and Configure use only the ID and display name.
    /// </summary>
    public int AngleChooser(string displayName, ref double control, double defaultValue)
    {
      ++controlID;
    
      switch (mode)
      {
        case Mode.Get:
          control = getControls.GetAngleChooser(controlID);
          break;
          
        case Mode.Configure:
          configureControls.ConfigureAngleChooser(controlID, displayName);
          break;
          
        case Mode.Add:
        default:
          addControls.AddAngleChooser(controlID, defaultValue);
          break;
      }
      
      return controlID;  
    }

    public int AngleChooser(string displayName, ref double control)
    {
      return AngleChooser(displayName, ref control, control);
    }
    
    // Method used to create AngleChooser with angle values from between 0 and 360 instead of
    // between -180 and 180.
    public int AngleChooser360(string displayName, ref double control, double defaultValue)
    {
      // Get and Configure mode call the same methods as AngleChooser; only the Add step differs,
      // using AddAngleChooser360 to create the property.
      ++controlID;
    
      switch (mode)
      {
        case Mode.Get:
          control = getControls.GetAngleChooser(controlID);
          break;
          
        case Mode.Configure:
          configureControls.ConfigureAngleChooser(controlID, displayName);
          break;
          
        case Mode.Add:
        default:
          addControls.AddAngleChooser360(controlID, defaultValue);
          break;
      }
      
      return controlID;  
    }

    public int AngleChooser360(string displayName, ref double control)
    {
      return AngleChooser360(displayName, ref control, control);
    }
    
    /// <summary>
    /// A single-line text property; in Add mode defaultValue becomes its initial text.
    /// </summary>
    public int TextBox(string displayName, ref string control, string defaultValue)
    {
      ++controlID;
    
      switch (mode)
      {
        case Mode.Get:
          control = getControls.GetTextBox(controlID);
          break;
          
        case Mode.Configure:
          configureControls.ConfigureTextBox(controlID, displayName);
          break;
          
        case Mode.Add:
        default:
          addControls.AddTextBox(controlID, defaultValue);
          break;
      }
      
      return controlID;  
    }

    public int TextBox(string displayName, ref string control)
    {
      return TextBox(displayName, ref control, control);
    }
    
    /// <summary>
    /// Get mode reads through GetMultiTextBox, the multi-line counterpart of GetTextBox.
    /// </summary>
    public int MultiLineTextBox(string displayName, ref string control, string defaultValue)
    {
      ++controlID;
    
      switch (mode)
      {
        case Mode.Get:
          control = getControls.GetMultiTextBox(controlID);
          break;
          
        case Mode.Configure:
          configureControls.ConfigureMultiLineTextBox(controlID, displayName);
          break;
          
        case Mode.Add:
        default:
          addControls.AddMultiLineTextBox(controlID, defaultValue);
          break;
      }
      
      return controlID;  
    }

    public int MultiLineTextBox(string displayName, ref string control)
    {
      return MultiLineTextBox(displayName, ref control, control);
    }
    
    /// <summary>
    /// In Add mode defaultValue, alpha included, becomes the property's initial colour.
    /// </summary>
    public int ColorWheel(string displayName, ref ColorBgra control, ColorBgra defaultValue)
    {
      ++controlID;
    
      switch (mode)
      {
        case Mode.Get:
          control = getControls.GetColorWheel(controlID);
          break;
          
        case Mode.Configure:
          configureControls.ConfigureColorWheel(controlID, displayName);
          break;
          
        case Mode.Add:
        default:
          addControls.AddColorWheel(controlID, defaultValue);
          break;
      }
      
      return controlID;  
    }

    public int ColorWheel(string displayName, ref ColorBgra control)
    {
      return ColorWheel(displayName, ref control, control);
    }
    
    /// <summary>
    /// The default is the primary colour as it is when this call runs, not when the effect is later
    /// rendered.
    /// </summary>
    public int ColorWheelDefaultPrimary(string displayName, ref ColorBgra control)
    {
      return ColorWheel(displayName, ref control, pbEffect.EnvironmentParameters.PrimaryColor);
    }
    
    public int ColorWheelDefaultSecondary(string displayName, ref ColorBgra control)
    {
      return ColorWheel(displayName, ref control, pbEffect.EnvironmentParameters.SecondaryColor);
    }
    
    /// <summary>
    /// A two-component control; min and max bound each component and apply only in Add mode.
    /// </summary>
    public int PanSlider(string displayName, ref Pair<double, double> control, Pair<double, double> defaultValue,
                                             Pair<double, double> min, Pair<double, double> max)
    {
      ++controlID;
    
      switch (mode)
      {
        case Mode.Get:
          control = getControls.GetPanSlider(controlID);
          break;
          
        case Mode.Configure:
          configureControls.ConfigurePanSlider(controlID, displayName);
          break;
          
        case Mode.Add:
        default:
          addControls.AddPanSlider(controlID, defaultValue, min, max);
          break;
      }
      
      return controlID; 
    }

    /// <summary>
    /// Uses the fixed bounds (-1, -1) to (1, 1) with an explicit default.
    /// </summary>
    public int PanSliderStandardBounds(string displayName, ref Pair<double, double> control,
                                                           Pair<double, double> defaultValue )
    {
      return PanSlider(displayName, ref control, defaultValue, new Pair<double, double>(-1, -1), new Pair<double, double>(1, 1));
    }

    public int PanSlider(string displayName, ref Pair<double, double> control,
                                             Pair<double, double> min, Pair<double, double> max)
    {
      return PanSlider(displayName, ref control, control, min, max);
    }
    
    /// <summary>
    /// Same fixed bounds, with the variable's current value as the default.
    /// </summary>
    public int PanSliderStandardBounds(string displayName, ref Pair<double, double> control)
    {
      return PanSlider(displayName, ref control, new Pair<double, double>(-1, -1), new Pair<double, double>(1, 1));
    }
    
    /// <summary>
    /// Three-component control; its default is a Tuple and only matters in Add mode.
    /// </summary>
    public int RollRotateControl(string displayName, ref Tuple<double, double, double> control,
      Tuple<double, double, double> defaultValue)
    {
      ++controlID;

      switch (mode)
      {
        case Mode.Get:
          control = getControls.GetRollRotateControl(controlID);
          break;

        case Mode.Configure:
          configureControls.ConfigureRollRotateControl(controlID, displayName);
          break;

        case Mode.Add:
        default:
          addControls.AddRollRotateControl(controlID, defaultValue);
          break;
      }

      return controlID;
    }

    public int RollRotateControl(string displayName, ref Tuple<double, double, double> control)
    {
      return RollRotateControl(displayName, ref control, control);
    }
    
    /// <summary>
    /// In Add mode the given BinaryPixelOp becomes the default choice.
    /// </summary>
    public int BinaryPixelOpChooser(string displayName, ref BinaryPixelOp control, BinaryPixelOp defaultValue)
    {
      ++controlID;

      switch (mode)
      {
        case Mode.Get:
          control = getControls.GetBinaryPixelOpChooser(controlID);
          break;
          
        case Mode.Configure:
          configureControls.ConfigureBinaryPixelOpChooser(controlID, displayName);
          break;
          
        case Mode.Add:
        default:
          addControls.AddBinaryPixelOpChooser(controlID, defaultValue);
          break;
      }
      
      return controlID;  
    }
    
    public int BinaryPixelOpChooser(string displayName, ref BinaryPixelOp control)
    {
      return BinaryPixelOpChooser(displayName, ref control, control);
    }

    /// <summary>
    /// In Add mode the given FontFamily becomes the default choice.
    /// </summary>
    public int FontChooser(string displayName, ref FontFamily control, FontFamily defaultValue)
    {
      ++controlID;

      switch (mode)
      {
        case Mode.Get:
          control = getControls.GetFontChooser(controlID);
          break;
          
        case Mode.Configure:
          configureControls.ConfigureFontChooser(controlID, displayName);
          break;
          
        case Mode.Add:
        default:
          addControls.AddFontChooser(controlID, defaultValue);
          break;
      }
      
      return controlID;  
    }
    
    public int FontChooser(string displayName, ref FontFamily control)
    {
      return FontChooser(displayName, ref control, control);
    }

    /// <summary>
    /// ID of the last control declared in this pass, or -1 before any control call.
    /// </summary>
    public int ControlID { get { return controlID; } }
    /// <summary>
    /// ID the next control call will receive; after three controls ControlID is 2 and this is 3,
    /// which lets a rule refer to a control before it is declared.
    /// </summary>
    public int NextControlID { get { return controlID + 1; } }

    //////////////////////////////////////////
    // Methods to directly set property controls states
    //////////////////////////////////////////

    // This method is used to add a new MatchRule object for the match rule generating methods
    private object AddNewMatchRule(MatchRuleType type, int control, object values)
    {
      // Outside Add mode this returns null, but DisableControlsIfMatch and EnableControlsIfMatch
      // also do nothing outside Add mode, so that null never reaches their cast to MatchRule.
      return (mode == Mode.Add) ? new MatchRule(type, control, values) : null;
    }

    // These are methods to generate new MatchRule objects to be used with  DisableControlsIfMatch
    // or EnableControlsIfMatch
    public object BooleanMatchRule(int control, params bool[] values)
    {
      // Each factory stores its params array as object together with a MatchRuleType; the Disable
      // and Enable methods cast it back to the array type that matches the rule type.
      return AddNewMatchRule(MatchRuleType.Boolean, control, values);
    }

    public object IntegerMatchRule(int control, params int[] values)
    {
      return AddNewMatchRule(MatchRuleType.Integer, control, values);
    }

    public object ListValueMatchRule(int control, params int[] values)
    {
      return AddNewMatchRule(MatchRuleType.ListValue, control, values);
    }

    public object DoubleMatchRule(int control, params double[] values)
    {
      return AddNewMatchRule(MatchRuleType.Double, control, values);
    }

    public object ColorBgraMatchRule(int control, params ColorBgra[] values)
    {
      // Colours are stored under the Integer rule type as ints, so they are matched by the integer
      // enable and disable methods.
      return AddNewMatchRule(MatchRuleType.Integer, control, ColorBgraArrayToIntArray(values));
    }
    
    // This method creates an integer array containing the color RGB values of the input
    // ColorBgra array so that the ColorBgra values can be matched using the integer 
    // DisableControlOnIntValues and EnableControlOnIntValues methods
    private int[] ColorBgraArrayToIntArray(ColorBgra[] bgraArray)
    {
      var intArray = new int[bgraArray.Length];
      
      // The mask keeps the blue, green and red bytes and drops alpha, so colours differing only in
      // alpha compare equal; a Bgra of 0x80FF0000 becomes 0x00FF0000, which is 16711680. The
      // result never exceeds 0x00FFFFFF, so it is never negative.
      for (var i = 0; i < bgraArray.Length; i++)
        intArray[i] = unchecked((int) (bgraArray[i].Bgra & 0x00ffffff));

      return intArray;
    }

    public object DoubleVectorMatchRule(int control, params Pair<double, double>[] values)
    {
      return 
        AddNewMatchRule(MatchRuleType.DoubleVector, control, values);
    }

    public object DoubleVector3MatchRule(int control, params Tuple<double, double, double>[] values)
    {
      return
        AddNewMatchRule(MatchRuleType.DoubleVector3, control, values);
    }

    /// <summary>
    /// Only acts in Add mode, so calling it in every pass is harmless. The rule's type picks both
    /// the AddControls method and the array cast, and each listed control gets its own rule tied to
    /// the same source control and values.
    /// </summary>
    public void DisableControlsIfMatch(object objrule, params int[] controls)
    {
      if (mode == Mode.Add)
      {   
        var rule = (MatchRule) objrule;
        var ruleType = rule.type;
        var ruleControl = rule.control;
        var ruleValues = rule.values;

        switch(ruleType)
        {      
          // Every case casts values back to the array type its factory stored: bool[] for Boolean,
          // int[] for Integer and ListValue (including converted colours), double[] for Double,
          // and Pair or Tuple arrays for the vector types.
          case MatchRuleType.Boolean :
      
            foreach (var control in controls)
              addControls.DisableControlOnBoolValues(ruleControl, control, (bool[]) ruleValues);
              
            break;
            
          case MatchRuleType.Integer:

            foreach (var control in controls)
              addControls.DisableControlOnIntValues(ruleControl, control, (int[]) ruleValues);
              
            break;  
            
          case MatchRuleType.ListValue:

            foreach (var control in controls)
              addControls.DisableControlOnListValues(ruleControl, control, (int[]) ruleValues);
              
            break;    
            
          case MatchRuleType.Double:
      
            foreach (var control in controls)
              addControls.DisableControlOnDoubleValues(ruleControl, control, (double[]) ruleValues);
              
            break;  
            
          case MatchRuleType.DoubleVector:
      
            foreach (var control in controls)
              addControls.DisableControlOnDoubleVectorValues(ruleControl, control, (Pair<double, double>[]) ruleValues);
                 
            break;  
            
          case MatchRuleType.DoubleVector3:
      
            foreach (var control in controls)
              addControls.DisableControlOnDoubleVector3Values(ruleControl, control, (Tuple<double, double, double>[]) ruleValues);
                 
            break;            
        }
      }
    }
    
    /// <summary>
    /// Mirror of DisableControlsIfMatch: in Add mode, each listed control is enabled when the
    /// rule's control takes one of the rule's values.
    /// </summary>
    public void EnableControlsIfMatch(object objrule, params int[] controls)
    {
      if (mode == Mode.Add)
      {   
        var rule = (MatchRule) objrule;
        var ruleType = rule.type;
        var ruleControl = rule.control;
        var ruleValues = rule.values;

        switch(ruleType)
        {
          case MatchRuleType.Boolean :

            foreach (var control in controls)
              addControls.EnableControlOnBoolValues(ruleControl, control, (bool[]) ruleValues);

            break;

          case MatchRuleType.Integer:

            foreach (var control in controls)
              addControls.EnableControlOnIntValues(ruleControl, control, (int[]) ruleValues);

            break;

          case MatchRuleType.ListValue:

            foreach (var control in controls)
              addControls.EnableControlOnListValues(ruleControl, control, (int[]) ruleValues);

            break;

          case MatchRuleType.Double:

            foreach (var control in controls)
              addControls.EnableControlOnDoubleValues(ruleControl, control, (double[]) ruleValues);

            break;

          case MatchRuleType.DoubleVector:

            foreach (var control in controls)
              addControls.EnableControlOnDoubleVectorValues(ruleControl, control, (Pair<double, double>[]) ruleValues);

            break;

          case MatchRuleType.DoubleVector3:

            foreach (var control in controls)
              addControls.EnableControlOnDoubleVector3Values(ruleControl, control, (Tuple<double, double, double>[]) ruleValues);

            break;
        }
      }
    }
    
    /// <summary>
    /// Adds one rule per listed control, tying it to the checkbox ID; nothing happens outside Add
    /// mode.
    /// </summary>
    public void DisableControlsIfCheckBoxChecked(int checkbox, params int[] controls)
    {
      if (mode == Mode.Add)
      {
        foreach (var control in controls)
          addControls.DisableControlIfCheckBoxChecked(checkbox, control);
      }
    }
    
    public void EnableControlsIfCheckBoxChecked(int checkbox, params int[] controls)
    {
      if (mode == Mode.Add)
      {
        foreach (var control in controls)
          addControls.EnableControlIfCheckBoxChecked(checkbox, control);
      }
    }
    
    /// <summary>
    /// Unlike the Disable and Enable methods, which loop per control, the link methods hand all IDs
    /// to AddControls in a single call, after converting them to an object array.
    /// </summary>
    public void LinkIntControlsIfCheckBoxChecked(int checkbox, params int[] controls)
    {
      if (mode == Mode.Add)
      {
        addControls.LinkIntControlsIfCheckBoxChecked(checkbox, addControls.IntArrayToObjectArray(controls));
      }
    }
    
    public void LinkIntControlsIfCheckBoxNotChecked(int checkbox, params int[] controls)
    {
      if (mode == Mode.Add)
      {
        addControls.LinkIntControlsIfCheckBoxNotChecked(checkbox, addControls.IntArrayToObjectArray(controls));
      }
    }
    
    public void LinkDoubleControlsIfCheckBoxChecked(int checkbox, params int[] controls)
    {
      if (mode == Mode.Add)
      {
        addControls.LinkDoubleControlsIfCheckBoxChecked(checkbox, addControls.IntArrayToObjectArray(controls));
      }
    }
    
    /// <summary>
    /// Same as LinkDoubleControlsIfCheckBoxChecked, but the link holds while the checkbox is not
    /// checked.
    /// </summary>
    public void LinkDoubleControlsIfCheckBoxNotChecked(int checkbox, params int[] controls)
    {
      if (mode == Mode.Add)
      {
        addControls.LinkDoubleControlsIfCheckBoxNotChecked(checkbox, addControls.IntArrayToObjectArray(controls));
      }
    }
    
    // Used in conjunction with double and integer sliders; links two integer controls, a minControl
    // and maxControl where the minControl maximum value is set to always be less than or equal to
    // the value of the maxControl, and vice versa. If the minControl value goes above the maxControl
    // value, the maxControl value changes to be equal to the current minControl value, and vice versa;
    // makes the minControl and maxControl values always act like minimum and maximum values for a range.
    public void LinkIntMinMaxControls(int minControl, int maxControl)
    {
      // Only Add mode records the link, since it is part of the property rules built in that pass.
      if (mode == Mode.Add)
      {
        addControls.LinkIntMinMaxControls(minControl, maxControl);
      }
    }

    // Used in conjunction with double sliders where numbers are rounded; links two double controls,
    // a minControl and maxControl where the minControl maximum value is set to always be less than
    // or equal to the value of the maxControl, and vice versa. If the minControl value goes above the
    // maxControl value, the maxControl value changes to be equal to the current minControl value, and
    // vice versa; makes the minControl and maxControl values always act like minimum and maximum
    // values for a range.
    public void LinkDoubleMinMaxControls(int minControl, int maxControl)
    {
      if (mode == Mode.Add)
      {
        addControls.LinkDoubleMinMaxControls(minControl, maxControl);
      }
    }
    
    // Method that creates a range array of integers starting from an integer begin and ending at
    // an inclusive integer end; used to simplfy associating an array of controls from a range of
    // integers, control IDs in particular
    public int[] RangeToArray(int begin, int end)
    {
      // Example: begin 3 and end 6 give an array of length 4 holding 3, 4, 5 and 6; equal bounds
      // give a one-element array; begin greater than end gives null rather than an empty array.
      if (begin <= end)
      {
        var array = new int[end - begin + 1];

        for (var i = begin; i <= end; i++)
          array[i - begin] = i;

        return array;
      }
      
      return null;
    }

    //////////////////////////////////////////
    // Methods to set and get UI control configuration properties
    //////////////////////////////////////////

    public int DoubleSliderDecimalPlaces
    {
      // These settings live in configureControls and act only in Configure mode: outside it,
      // getters return 0, false or null and setters are ignored. Because each EnableConfigureMode
      // call builds a new ConfigureControls, they must be set during the configure pass itself.
      get { return (mode == Mode.Configure) ? configureControls.DoubleSliderDecimalPlaces : 0; }
      set { if (mode == Mode.Configure) configureControls.DoubleSliderDecimalPlaces = value; }
    }

    public int AngleChooserDecimalPlaces
    {
      get { return (mode == Mode.Configure) ? configureControls.AngleChooserDecimalPlaces : 0; }
      set { if (mode == Mode.Configure) configureControls.AngleChooserDecimalPlaces = value; }
    }

    public int PanSliderDecimalPlaces
    {
      get { return (mode == Mode.Configure) ? configureControls.PanSliderDecimalPlaces : 0; }
      set { if (mode == Mode.Configure) configureControls.PanSliderDecimalPlaces = value; }
    }

    public int RollRotateControlDecimalPlaces
    {
      get { return (mode == Mode.Configure) ? configureControls.RollRotateControlDecimalPlaces : 0; }
      set { if (mode == Mode.Configure) configureControls.RollRotateControlDecimalPlaces = value; }
    }

    public int SliderSmallStep
    {
      get { return (mode == Mode.Configure) ? configureControls.SliderSmallStep : 0; }
      set { if (mode == Mode.Configure) configureControls.SliderSmallStep = value; }
    }

    public int SliderSmallStepsPerLargeStep
    {
      get { return (mode == Mode.Configure) ? configureControls.SliderSmallStepsPerLargeStep : 0; }
      set { if (mode == Mode.Configure) configureControls.SliderSmallStepsPerLargeStep = value; }
    }

    public int SliderLargeStep
    {
      // This one has no setter here; its value is whatever ConfigureControls reports.
      get { return (mode == Mode.Configure) ? configureControls.SliderLargeStep : 0; }
    }

    public int UpDownStep
    {
      get { return (mode == Mode.Configure) ? configureControls.UpDownStep : 0; }
      set { if (mode == Mode.Configure) configureControls.UpDownStep = value; }
    }

    public string CheckBoxPrefix
    {
      get { return (mode == Mode.Configure) ? configureControls.CheckBoxPrefix : null; }
      set { if (mode == Mode.Configure) configureControls.CheckBoxPrefix = value; }
    }

    public string NonCheckBoxSuffix
    {
      get { return (mode == Mode.Configure) ? configureControls.NonCheckBoxSuffix : null; }
      set { if (mode == Mode.Configure) configureControls.NonCheckBoxSuffix = value; }
    }

    public void DoubleSliderUseExponentialScaleForNext()
    {
      // Like the other forwarding calls below, this does nothing outside Configure mode.
      if (mode == Mode.Configure)
        configureControls.DoubleSliderUseExponentialScaleForNext();
    }

    public bool DoubleSliderUseExponentialScale
    {
      get { return (mode == Mode.Configure) ? configureControls.DoubleSliderUseExponentialScale : false; }
      set { if (mode == Mode.Configure) configureControls.DoubleSliderUseExponentialScale = value; }
    }

    public void SliderWrapRangeForNext()
    {
      if (mode == Mode.Configure)
        configureControls.SliderWrapRangeForNext();
    }

    public bool SliderWrapRange
    {
      get { return (mode == Mode.Configure) ? configureControls.SliderWrapRange : false; }
      set { if (mode == Mode.Configure) configureControls.SliderWrapRange = value; }
    }

    public void SliderDecorationNone()
    {
      // Each decoration call is forwarded only in Configure mode; in Add and Get mode it is
      // silently skipped.
      if (mode == Mode.Configure) configureControls.SliderDecorationNone();
    }

    public void SliderDecorationHue()
    {
      if (mode == Mode.Configure) configureControls.SliderDecorationHue();
    }

    public void SliderDecorationHueCentered()
    {
      if (mode == Mode.Configure)configureControls.SliderDecorationHueCentered();
    }

    public void SliderDecorationSaturationHue()
    {
      if (mode == Mode.Configure) configureControls.SliderDecorationSaturationHue();
    }


    // Later sliders are decorated with a gradient of the given ColorBgra colors, kept in the
    // ConfigureControls object
    public void SliderDecorationColors(params ColorBgra[] colors)
    {
      if (mode == Mode.Configure) configureControls.SliderDecorationColors(colors);
    }
  }

  #endregion

  #region Property Based Effects using EZ classes

  // PropertyBasedEffectEZ makes it easier for effects to be made using ProcessControls: the derived
  // class declares its controls once in ProcessControlValues, which is used to create the properties,
  // configure the UI and read the control values before rendering. It also offers an optional
  // random number generator and a help menu.
  public abstract class PropertyBasedEffectEZ : PaintDotNet.Effects.PropertyBasedEffect
  {
    // These fields are required to be set in every derived class
    public static string MenuName; // Named used for Effects Menu
    /// <summary>
    /// These statics are shared by every class deriving from PropertyBasedEffectEZ. The constructor
    /// reads them through StaticName, SubmenuName and StaticIcon, so they must be assigned before
    /// the first instance is created; a null TitleBarName falls back to a default window title.
    /// </summary>
    public static string TitleBarName; // Named used for Data/Configuration UI
    public static string Submenu; // Submenu for on Effects Menu
    public static bool HasUserInterface; // Does it have UI (IsConfigurable in the Effect class) 

    /// <summary>
    /// Passed unchanged to HelpMenu.ShowMenu when the help button handler runs.
    /// </summary>
    public static int HelpMenuHeight;
    public static object HelpMenuText; // The ResourceManager object to Access to the effect help file

    /// <summary>
    /// Read by the constructor through StaticIcon and also passed to the help menu.
    /// </summary>
    public static Image Icon; // Icon for the effect

    /// <summary>
    /// Built in OnCreatePropertyCollection and switched to other modes by the later overrides. It
    /// is a mutable struct held in a field, so calls such as pc.EnableGetMode change the stored
    /// value itself.
    /// </summary>
    protected ProcessControls pc;

    #region PluginSupportInfo

    /// <summary>
    /// Read by PluginSupportInfoEZ.WebsiteUri, so it must stay an absolute URI string or that
    /// getter throws.
    /// </summary>
    public static string Uri = "http://www.getpaint.net/redirect/plugins.html";

    /// <summary>
    /// Adds the Paint.NET interface to PluginSupportInfoEZ; the attributes it reports come from the
    /// assembly that defines this nested class.
    /// </summary>
    public class PluginSupportInfo : PluginSupportInfoEZ, PaintDotNet.IPluginSupportInfo { }

    #endregion

    #region Random number generator

    /// <summary>
    /// One generator per thread, so rendering threads never share a Random. It is assigned only in
    /// OnRender and only when a RandomSeed has been set; otherwise it stays null on a thread that
    /// has never had one assigned.
    /// </summary>
    [ThreadStatic]
    protected static Random RandomNumber;

    /// <summary>
    /// Defaults to the low 32 bits of the clock ticks at construction, so instances differ; the
    /// setter can replace it.
    /// </summary>
    int instanceSeed;
    public int InstanceSeed { set { instanceSeed = value; } }

    /// <summary>
    /// -1 marks "no seed set"; the RandomSeed setter always stores a non-negative value, which
    /// OnRender takes as the signal to create a generator.
    /// </summary>
    int randomSeed = -1;
    public int RandomSeed
    {
      // most PDN effects choose their seed randomly, and don't allow it to be set.
      // However, some require the ability to repeatibly generate the same series. So this
      // will be used in those cases instead of InstanceSeed.
      set
      {
        // Negatives are flipped, then the value is mixed with itself shifted left 16 bits and
        // masked with int.MaxValue, which clears the sign bit. Example: 5 gives 5 ^ 327680 =
        // 327685; -3 gives 3 ^ 196608 = 196611; 0 gives 0, which still counts as set.
        if (value < 0)
          value = -value;
        randomSeed = int.MaxValue & (value ^ (value << 16));
      }
    }

    #endregion

    #region EasyEffectApi

    /// <summary>
    /// Passes the static menu name, icon and submenu to the base, and marks the effect configurable
    /// only when HasUserInterface is true.
    /// </summary>
    public PropertyBasedEffectEZ()
      : base(StaticName, StaticIcon, SubmenuName, HasUserInterface ? EffectFlags.Configurable : EffectFlags.None)
    {
      // The long tick count is cast to int, keeping its low 32 bits.
      instanceSeed = (int) DateTime.Now.Ticks;
    }

    /// <summary>
    /// Called three times, in Add, Configure and Get mode. It must make the same pc control calls
    /// in the same order each time, because IDs are assigned by call position.
    /// </summary>
    protected abstract void ProcessControlValues(); // Implemented in derived classes, which can add or get control values.

    /// <summary>
    /// Called from OnSetRenderInfo after the Get pass, so the derived fields already hold the
    /// current control values.
    /// </summary>
    protected abstract void SetupRendering(Surface dst, Surface src);
    
    // The derived class is required to implement this Render method which should handle 
    // rendering on the entire Rendered rectangle.
    protected abstract void Render(Surface dst, Surface src, Rectangle rect);

    protected override void OnRender (Rectangle[] rois, int startIndex, int length)
    {
      // Returning before seeding matters: with zero length, rois[startIndex] may not exist.
      if (length == 0) return;

      if (randomSeed >= 0) // This means that this class is using random number functionality:
        RandomNumber = GetRandomNumberGenerator(rois, startIndex);

      // Cancellation is checked only between rectangles, so a single Render call always runs to
      // completion.
      for (int i = startIndex; i < startIndex + length; i++)
      {
        if (IsCancelRequested) return;
        Render(DstArgs.Surface, SrcArgs.Surface, rois[i]);
      }
    }

    // Creates the random number generator seeded from the instance seed, the random seed and the first rectangle.
    Random GetRandomNumberGenerator(Rectangle[] rois, int startIndex)
    {
      // The seed depends only on the two seeds and the first rectangle, not on which thread
      // renders, so a fixed RandomSeed repeats per rectangle. Example: instanceSeed 100,
      // randomSeed 327685 and a rectangle at X 2, Y 3 give 100 ^ 327685 = 327777, then ^ 512 =
      // 328289, then ^ 3 = 328290.
      var rect = rois[startIndex];
      return new Random(instanceSeed ^ randomSeed ^ (rect.X << 8) ^ rect.Y);
    }

    protected override PropertyCollection OnCreatePropertyCollection ()
    {
      // A fresh ProcessControls starts in Add mode, so this ProcessControlValues pass builds the
      // properties.
      pc = new ProcessControls(this);
      ProcessControlValues();      
      return pc.PropertyCollection;
    }

    protected override ControlInfo OnCreateConfigUI (PropertyCollection props)
    {
      // Assumes pc was already built by OnCreatePropertyCollection, since EnableConfigureMode
      // reuses its stored effect reference.
      pc.EnableConfigureMode(props);
      ProcessControlValues();      
      return pc.ControlInfo;
    }

    protected override void OnSetRenderInfo (PropertyBasedEffectConfigToken newToken,
                                             RenderArgs dstArgs, RenderArgs winArgs)
    {
      // The Get pass copies the token's values into the derived class's fields before
      // SetupRendering runs, so setup sees the current settings.
      pc.EnableGetMode(newToken);
      ProcessControlValues();      
      SetupRendering(dstArgs.Surface, winArgs.Surface);
      base.OnSetRenderInfo(newToken, dstArgs, winArgs);
    }

    protected override void OnCustomizeConfigUIWindowProperties (PropertyCollection props)
    {

      // Change the effect's window title to TitleBarName
      props[ControlInfoPropertyNames.WindowTitle].Value = (TitleBarName == null) ? "PDN Plugin" : TitleBarName;

      // A null HelpMenuText turns the help menu off; any other value turns it on with a fixed
      // placeholder string.
      if (HelpMenuText == null)
        HelpMenu.DisableMenuIndirectUI(props);
      else
        HelpMenu.EnableMenuIndirectUI(props, "Dummy Argument");

      base.OnCustomizeConfigUIWindowProperties(props);

    }

    protected void OnWindowHelpButtonClicked(IWin32Window owner, string helpContent)
    {
      // owner and helpContent are not used; the menu is built entirely from the static title,
      // icon, help text and height.
      new HelpMenu().ShowMenu(this, TitleBarName, Icon, HelpMenuText, HelpMenuHeight);
    }

    #endregion

    #region EZ static methods

    public static string StaticName
    {
      get
      {
        // StaticName, SubmenuName and StaticIcon exist so the constructor's base call can read the
        // static fields; each simply returns its field.
        return MenuName;
      }
    }

    public static string SubmenuName
    {
      get
      {
        return Submenu;
      }
    }

    public static Image StaticIcon
    {
      get
      {
        return Icon;
      }
    }

    #endregion
  }
  #endregion
}
