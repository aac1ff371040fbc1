/// <summary>
/// Combines two disposables into one whose Dispose releases the second, then the first, the reverse
/// of the order they were chained.
/// </summary>
internal static class DisposableExtensions
{
    public static System.IDisposable
        Chain(this System.IDisposable first, System.IDisposable second)
    {
        return new CompositeDisposable(first, second);
    }

    private sealed class
        CompositeDisposable
    : System.IDisposable
    {
        private readonly System.IDisposable
            first,
            second;

        public
            CompositeDisposable(System.IDisposable first, System.IDisposable second)
        {
            this.first = first;
            this.second = second;
        }

        /// <summary>
        /// No disposed flag is kept, so every Dispose call is forwarded to both parts again. The
        /// null-conditional calls let either part be null.
        /// </summary>
        public void
            Dispose()
        {
            this.second?.Dispose();
            this.first?.Dispose();
        }
    }
}
