// Stand-in for the Owin package (Owin.dll, not served here): the builder an OWIN startup's
// Configuration method is handed. Use adds a middleware, Build makes the pipeline the host runs.
using System;

namespace Owin
{
    public interface IAppBuilder
    {
        /// <summary>
        /// Adds a middleware: a type deriving Microsoft.Owin.OwinMiddleware, created with the next
        /// middleware and then <paramref name="args"/>.
        /// </summary>
        IAppBuilder Use(object middleware, params object[] args);

        /// <summary>
        /// The pipeline, as an object of <paramref name="returnType"/>.
        /// </summary>
        object Build(Type returnType);
    }
}
