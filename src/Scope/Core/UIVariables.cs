/*
 * Values are stored under bare names, while ExtractVariableNames returns names with their leading
 * #. That is why Publish adds "#" and Subscribe strips it with Substring(1). Unpublish removes a
 * value without calling anyone back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Scope.Core
{
	/// <summary>
	/// Templates name variables as #Name. A subscriber is called back with the resolved template
	/// when it subscribes with one of its variables published, and again on each Publish of one.
	/// </summary>
	public class UIVariables : IUIVariables
	{
		/// <summary>
		/// Group 1 is the bare name, made of letters, digits and underscores.
		/// </summary>
		private static readonly Regex VariablePattern = new Regex(@"#(\w+)");
		private readonly Dictionary<string, string> values = new Dictionary<string, string>();
		private readonly List<(string template, object subscriber, Action<string> callback)> subscriptions = new List<(string, object, Action<string>)>();

		public IEnumerable<string> ExtractVariableNames(string template)
		{
			return VariablePattern.Matches(template ?? "").Cast<Match>().Select(m => m.Value).Distinct().ToList();
		}

		public string ResolveVariables(string text)
		{
			// A variable with no published value stays as written; for example, "Hi #User" stays
			// "Hi #User".
			return text == null ? null : VariablePattern.Replace(text, m => values.TryGetValue(m.Groups[1].Value, out var value) ? value : m.Value);
		}

		public void Publish(string varName, string value)
		{
			values[varName] = value;
			// Iterating over a snapshot lets a callback subscribe or unsubscribe without breaking
			// this loop.
			foreach (var s in subscriptions.ToList())
				if (ExtractVariableNames(s.template).Contains("#" + varName))
					s.callback(ResolveVariables(s.template));
		}

		public void Unpublish(string varName)
		{
			values.Remove(varName);
		}

		public void Subscribe(string template, object subscriber, Action<string> callback)
		{
			subscriptions.Add((template, subscriber, callback));
			if (ExtractVariableNames(template).Any(name => values.ContainsKey(name.Substring(1))))
				callback(ResolveVariables(template));
		}

		public void Unsubscribe(object subscriber)
		{
			// Removes every subscription this subscriber made, whatever its template.
			subscriptions.RemoveAll(s => Equals(s.subscriber, subscriber));
		}
	}
}
