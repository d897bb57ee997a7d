/*
 * A class with one private string field that the constructor sets to empty.
 */
namespace MeldeLia.Tools.Developer.Components
{
    public class TestFile
    {
        private string _WhoKnows;

        public TestFile()
        {
            _WhoKnows = string.Empty;
        }

        public void Speak()
        {
        }
    }
}
