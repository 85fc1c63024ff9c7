/*
 * Message-only exception type with no inner exception or extra data.
 */
using System;
using GLTF.Schema;
using UnityGLTF;

namespace Scope.BundleLoader
{
    public class StepReferenceException : Exception
    {
        public StepReferenceException(string message) : base(message)
        {
        }
    }
}
