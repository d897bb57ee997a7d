using System.Reflection;
using Xunit;

// The forms share one message loop and the sample database, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MeldeLia.Tools.Developer.Tests
{
    /// <summary>
    /// Reaches the private controls and handlers of the forms, as a user's click would.
    /// </summary>
    internal static class Reflect
    {
        private const BindingFlags Any = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;

        public static T Get<T>(object target, string name)
        {
            return (T)target.GetType().GetField(name, Any).GetValue(target);
        }

        public static void Click(object target, string handler)
        {
            Call(target, handler, null, null);
        }

        public static object Call(object target, string method, params object[] args)
        {
            return target.GetType().GetMethod(method, Any).Invoke(target, args);
        }
    }
}
