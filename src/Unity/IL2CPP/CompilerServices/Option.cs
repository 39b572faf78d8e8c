namespace Unity.IL2CPP.CompilerServices
{
	//
	// Summary:
	//     Which compiler behavior to disable.
	public enum Option
	{
		//
		// Summary:
		//     Disable null reference checks.
		NullChecks = 1,
		//
		// Summary:
		//     Disable array bounds checks.
		ArrayBoundsChecks = 2,
		//
		// Summary:
		//     Disable divide by zero checks.
		DivideByZeroChecks = 3
	}
}
