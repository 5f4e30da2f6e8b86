using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using strange.extensions.injector.api;
using RalveZa;
using RalveZa.TriggerSystem;
using RalveZa.TriggerSystem.Bridge;
using RalveZa.TriggerSystem.Impl.ValueProviders;
using UnityEngine;

namespace RalveZa.TriggerSystem.Serialization.Impl
{
	/// <summary>
	/// A <see cref="ITriggerValueCreator"/> that creates <see cref="ITriggerValue"/>s based on type information.
	/// It can create simple values (ints, floats, ..), based on the dynamic type of the object provided.
	/// </summary>
	public class TriggerValueCreator : ITriggerValueCreator
	{
		/// <summary>
		/// Injection binder that is injected by strangeIoC.
		/// </summary>
		[Inject (GameSceneInjection.INJECTION_BINDER)]
		public ICrossContextInjectionBinder injectionBinder { get; set; }

		/// <summary>
		/// Maps a provider id to its type. Static, so it is filled once and shared by every creator
		/// instance.
		/// </summary>
		private static Dictionary<string, Type> allValueProviders;

		/// <inheritdoc />
		public void Init ()
		{
			// Only the first call scans for attributes; later calls keep the existing map.
			if (allValueProviders == null) {
				allValueProviders = new Dictionary<string, Type> ();

				foreach (var type in AttributeUtil.GetTypesByAttribute<TriggerValueAttribute> ()) {
					var valueAttribute = AttributeUtil.GetAttribute<TriggerValueAttribute> (type);
					// Add throws on a duplicate id, so two providers declaring the same id stop
					// Init.
					allValueProviders.Add (valueAttribute.id, type);
				}
			}
		}

		/// <summary>
		/// Creates a <see cref="ITriggerValue"/> of the given type and injects its dependencies.
		/// </summary>
		/// <returns>The new <see cref="ITriggerValue"/> that was created by this method.</returns>
		public ITriggerValue CreateValue<T> ()
			where T : ITriggerValue, new()
		{
			var value = new T ();

			injectionBinder.injector.Inject (value);

			return value;
		}

		/// <inheritdoc />
		public ITriggerValue CreateValue (TriggerValueVO valueVo)
		{
			var iValue = CreateValueInternal (valueVo);

			// Parameters are built recursively before Init, so nested values come back already
			// injected and initialised.
			iValue.Init (CreateValues (valueVo.@params), valueVo.value);

			return iValue;
		}

		/// <inheritdoc />
		public List<ITriggerValue> CreateValues (TriggerValueVO[] valueVos)
		{
			// A null input array gives an empty list, never null.
			var values = new List<ITriggerValue> ();

			if (valueVos != null) {
				for (int i = 0; i < valueVos.Length; i++) {
					TriggerValueVO valueVO = valueVos [i];

					if (valueVO != null) {
						values.Add (CreateValue (valueVO));
					} else {
						// A null entry stays as a null slot so parameter positions keep matching
						// their index.
						values.Add (null);
					}
				}
			}

			return values;
		}

		/// <summary>
		/// Order matters: a func name wins over the value's type, and the value is checked before
		/// the func lookup.
		/// </summary>
		private ITriggerValue CreateValueInternal (TriggerValueVO valueVo)
		{
			// if no function name was defined, create a value based on the type of the value.
			if (valueVo.func == null) {
				// if the value is null, return a NullValue, otherwise the object is not nullable for methods like ==, !=
				if (valueVo.value == null) {
					return CreateValue<NullValue> ();
				} 
				// if the value is a bool, return a BooleanValue
				else if (valueVo.value is bool) {
					return CreateValue<BooleanValue> ();
				} 
				// if the value is a string, return a StringValue
				else if (valueVo.value is string) {
					return CreateValue<StringValue> ();
				} 
				// if the value is a floating point number, return a FloatValue
				else if (valueVo.value is double) {
					double fValue = (double)valueVo.value;
					float floatValue = (float)fValue;

					// The value is rewritten to a float so FloatValue.Init sees the same type as a
					// float taken straight from the data. Precision past float range is lost.
					valueVo.value = floatValue;
					return CreateValue<FloatValue> ();
				} else if (valueVo.value is float) {
					return CreateValue<FloatValue> ();
				} 
				// if the value is a number, return a IntValue
				else if (valueVo.value is Int64) {
					Int64 lValue = (Int64)valueVo.value;
					Int32 intValue = (Int32)lValue;

					// Narrowing is unchecked, so a long outside Int32 range wraps rather than
					// throwing.
					valueVo.value = intValue;

					return CreateValue<IntValue> ();
				} else if (valueVo.value is Int32) {
					return CreateValue<IntValue> ();
				} 
				// if the value is a list, check all its items to determine which type of value to create
				else if (valueVo.value is JContainer) {
					var jcontainer = valueVo.value as JContainer;

					// A JSON object falls through here and ends in the "could not find value
					// provider" exception.
					if (jcontainer.Type == JTokenType.Array) {
						if (jcontainer.HasValues) {
							// determine array type
							var first = jcontainer.First;

							// Only the first element decides the list type. Later elements are
							// still read as Int32 and may throw if they are not convertible.
							switch (first.Type) {
								// if it's an array of numbers, convert it to a list of ints
							case JTokenType.Integer: {
									var intList = new List<int> ();
									foreach (var jIntValue in jcontainer.Children()) {
										intList.Add (jIntValue.Value<Int32> ());
									}

									valueVo.value = intList;

									return CreateValue<IntListValue> ();
								}


							default: {
									throw new Exception ("Arrays of type '" + first.Type + "' are not supported.");
								}
							}
						} else {
							// empty arrays are always invalid
							throw new Exception ("Empty arrays are not supported");
						}
					}
				}
			} 
			// if a function name was defined, create the specified type and inject it.
			else if (allValueProviders.ContainsKey (valueVo.func)) {
				Type type = allValueProviders [valueVo.func];

				// The provider type needs a public parameterless constructor.
				var obj = Activator.CreateInstance (type);

				injectionBinder.injector.Inject (obj);

				// A registered type that does not implement ITriggerValue comes back as null.
				return obj as ITriggerValue;
			}


			// Also reached for non-array containers and unlisted value types, where func is null.
			throw new Exception ("Could not find value provider with name '" + valueVo.func + "' (" + valueVo.value + ")");
		}
	}
}
