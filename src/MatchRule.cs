/*
 * Holds a rule type, an int control and a values object, all set by the constructor.
 */
namespace UtensilsPDN
{
	using PaintDotNet;
	using PaintDotNet.IndirectUI;

	public class MatchRule
	{
		public MatchRuleType type;
		public int control;
		public object values;

		public MatchRule(MatchRuleType type, int control, object values)
		{
			this.type = type;
			this.control = control;
			this.values = values;
		}
	}
}
