/*
 * Holds a record of named integer, string and floating-point values in three sorted maps, exposed
 * through IMap so callers read and write by key. Copying an Entity copies each map's entries into
 * new maps, so later changes to either copy stay apart.
 */
using System;
using System.Collections.Generic;



namespace Real
{
	public class Entity
	{
		private Map<long> _integer;
		private Map<string> _string;
		private Map<double> _float;



		public Entity(): this(null)
		{
		}

		public Entity(Entity source)
		{
			if(source != null)
			{
				_integer = new Map<long>(source._integer);
				_string  = new Map<string>(source._string);
				_float   = new Map<double>(source._float);
			}
			else
			{
				_integer = new Map<long>();
				_string  = new Map<string>();
				_float   = new Map<double>();
			}
		}



		private sealed class Map<_T>: IMap<_T>
		{
			private SortedDictionary<string, _T> _dictionary;

			public _T this[string key]
			{
				get
				{
					_T value;

					if(_dictionary.TryGetValue(key, out value))
					{
						return value;
					}

					// A missing key reads as the type's default, 0 or null, instead of throwing,
					// and reading never adds the key.
					return default(_T);
				}
				set
				{
					_dictionary[key] = value;
				}
			}

			public ICollection<string> Keys
			{
				get
				{
					return _dictionary.Keys;
				}
			}



			public Map()
			{
				_dictionary = new SortedDictionary<string, _T>();
			}

			public Map(Map<_T> source)
			{
				_dictionary = new SortedDictionary<string, _T>(source._dictionary);
			}
		}



		public IMap<long> Integer
		{
			get
			{
				return _integer;
			}
		}

		public IMap<string> String
		{
			get
			{
				return _string;
			}
		}

		public IMap<double> Float
		{
			get
			{
				return _float;
			}
		}
	}
}
