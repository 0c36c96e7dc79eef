namespace Dalvovia.RalreRa.Core
{
	/// <summary>
	/// Chooses whether to filter cards by their active state.
	/// </summary>
	public enum ActivityFilter
	{
		/// <summary>
		///     Instruct the system to not apply this filter in the result de
		/// </summary>
		None = 0,

		/// <summary>
		///     Only return active cards
		/// </summary>
		Active = 1,

		/// <summary>
		///     Only return inactive cards
		/// </summary>
		Inactive = 2
	}

	/// <summary>
	/// Values without explicit numbers follow on from Data = 0, so reordering them changes their
	/// numbers.
	/// </summary>
	public enum BaseFolder
	{
		Data = 0,
		System,
		Favorites,
		EditorTemplate,
		None
	}
}
