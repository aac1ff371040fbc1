/// <summary>
/// Sort direction for SortingExtensions.OrderByDirection.
/// </summary>
internal enum an : byte
{
	Ascending,
	Descending
}
