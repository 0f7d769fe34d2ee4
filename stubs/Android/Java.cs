// Stands in for the Java side of Xamarin.Android (Mono.Android: Java.Lang, Java.IO, Java.Net): the base object
// of every Android type and the Java exceptions DalneDor.Droid catches.
namespace Java.Lang
{
    public class Object
    {
        readonly object value;
        public Object() { }
        internal Object(object value) { this.value = value; }
        public override string ToString() => value?.ToString() ?? base.ToString();
    }

    public class Throwable : System.Exception
    {
        public Throwable() { }
        public Throwable(string message) : base(message) { }
    }

    public class Exception : Throwable
    {
        public Exception() { }
        public Exception(string message) : base(message) { }
    }
}

namespace Java.IO
{
    public class IOException : Java.Lang.Exception { }
}

namespace Java.Net
{
    public class MalformedURLException : Java.IO.IOException { }
}
