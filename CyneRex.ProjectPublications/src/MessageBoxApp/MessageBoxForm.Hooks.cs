namespace MessageBoxApp
{
	using System.Runtime.CompilerServices;

	internal partial class MessageBoxForm
	{
		// Хуки обфускатора, которые конструкторы вызывают для каждого экземпляра; готовить здесь нечего.
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void Eu2kHoc6tudpZbrFIMM(object form)
		{
		}

		internal partial class GradientPanel
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static void ndYRueSoOMxjSQaVrp8(object panel)
			{
			}
		}
	}
}
