/*
 * Named-variable store for UI text: values are published or unpublished by name, templates are
 * resolved or parsed for variable names, and subscribers get string callbacks per template,
 * removed by subscriber object.
 */
using System.Collections.Generic;

namespace Scope.Core
{
	public interface IUIVariables : IService
	{
		IEnumerable<string> ExtractVariableNames(string template);

		string ResolveVariables(string text);

		void Publish(string varName, string value);

		void Unpublish(string varName);

		void Subscribe(string template, object subscriber, System.Action<string> callback);

		void Unsubscribe(object subscriber);
	}
}
