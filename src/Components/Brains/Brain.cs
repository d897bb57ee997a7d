namespace MeldeLia.Tools.Developer.Components.Brains
{
    /// <summary>
    /// Base class that decides whether a line of text counts as source.
    /// </summary>
    public abstract class Brain
    {
        /// <summary>
        /// Returns true when the line counts as source for statistics.
        /// </summary>
        public abstract bool IsSource(string aLine);

        /// <summary>
        /// Resets any state kept between lines.
        /// </summary>
        public abstract void Clear();
    }
}
