/*
 * Exception type that carries only a message, with no inner exception.
 */
using System;
using GLTF.Schema;
using UnityGLTF;

namespace Scope.BundleLoader
{
    public class NodeReferenceException : Exception
    {
        public NodeReferenceException(string message) : base(message)
        {
        }
    }
}
