using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Serialization;

namespace Mirilix.Core.Application.ViewModels.Studio
{
	/// <summary>
	/// Writes and reads dictionaries as arrays of key/value pairs, so keys that are not strings
	/// (ids, objects) keep their own form in the Studio caches.
	/// </summary>
	public class DictionaryAsArrayResolver : DefaultContractResolver
	{
		protected override JsonContract CreateContract(Type objectType)
		{
			if (objectType.GetInterfaces().Any(i => i == typeof(IDictionary) ||
				(i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IDictionary<,>))))
			{
				return base.CreateArrayContract(objectType);
			}

			return base.CreateContract(objectType);
		}
	}
}
