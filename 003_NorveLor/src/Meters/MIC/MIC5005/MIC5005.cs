namespace NorveLor.Meters.MIC.MIC5005
{
	/// <summary>
	/// Same layout as the MIC5010 struct. Since the two live in separate namespaces, each must be
	/// kept in step with the other by hand.
	/// </summary>
	internal struct NumericResultRangeFormat
	{
		public float MinValue; //!> Wartość minimum	
		public float MaxValue; //!> Wartość maksimum	
		public string Unit; //!> Jednostka	
		public float Multiplicity; //!> Mnożnik	
		public int Resolution; //!> Maksymalna rozdzielczość po przecinku, w przypadku wyniku całkowitoliczbowego np. pojemności wynosi 0 

		public NumericResultRangeFormat(float MinValue, float MaxValue, string Unit, float Multiplicity, int Resolution)
		{
			this.MinValue = MinValue;
			this.MaxValue = MaxValue;
			this.Unit = Unit;
			this.Multiplicity = Multiplicity;
			this.Resolution = Resolution;

		}
	}

	/// <summary>
	/// Same as the MIC5010 class and has to match it, where callers pass results between the two
	/// namespaces.
	/// </summary>
	public class NumericResultFormat // klasa wyniku liczbowego
	{
		
		public string Value; //!> Wartość wyniku
		public string Unit; //!> Jednostka wyniku
		public float Multiplicity; //!> Mnożnik wyniku

		public NumericResultFormat(string Value, string Unit, float Multiplicity)
		{
			this.Value = Value;
			this.Unit = Unit;
			this.Multiplicity = Multiplicity;
		}
	}
}
