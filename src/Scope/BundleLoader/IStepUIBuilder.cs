/*
 * Asynchronously builds the step UI described by one step's UI data.
 */
using System.Threading.Tasks;
using UnityEngine;

namespace Scope.BundleLoader
{
    public interface IStepUIBuilder
	{
        Task BuildAsync(IStepUIData uiData);
	}
}
