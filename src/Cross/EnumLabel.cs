namespace Cross {
	using System;

	/// <summary>
	/// A text kept with an enum member, such as a store's id for it.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field)]
	public class EnumLabelAttribute : Attribute {
		public EnumLabelAttribute(string label) {
			Label = label;
		}

		public string Label {
			get;
			private set;
		}
	}
}
