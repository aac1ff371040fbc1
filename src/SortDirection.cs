/// <summary>
/// Sort direction for SortingExtensions.OrderByDirection.
/// </summary>
internal enum SortDirection : byte
{
	Ascending,
	Descending
}
