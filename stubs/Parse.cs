// Stand-in for the game's server (Parse): a plain stand-in. Objects are kept per class in one JSON
// file, ParseStore.json under Application.persistentDataPath; queries really filter, sort, skip and
// limit, and their tasks run on other threads. The store is the server's: a new start of the app
// keeps it, and reads the file again only when it was changed from outside; a continuation keeps
// the store of the start that asked.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

namespace Parse {
	public class ParseObject {
		private static readonly AsyncLocal<ParseStore> current = new AsyncLocal<ParseStore>();
		internal readonly Dictionary<string, object> data;
		private readonly string className;
		private readonly ParseStore store;

		public ParseObject(string className) : this(className, new Dictionary<string, object>(), current.Value) {
		}

		internal ParseObject(string className, Dictionary<string, object> data, ParseStore store) {
			this.className = className;
			this.data = data;
			this.store = store;
		}

		public object this[string key] {
			set { data[key] = ParseStore.normalize(value); }
		}

		public T Get<T>(string key) {
			return (T)Convert.ChangeType(data[key], typeof(T), CultureInfo.InvariantCulture);
		}

		// Saving gives a new object its objectId and createdAt.
		public Task SaveAsync() {
			return Task.Run(() => store.save(className, data));
		}

		public static ParseQuery<ParseObject> GetQuery(string className) {
			return new ParseQuery<ParseObject>(className, current.Value);
		}

		internal static void load() {
			string file = Path.Combine(Application.persistentDataPath, "ParseStore.json");
			if(current.Value == null || !current.Value.unchanged(file)) {
				current.Value = new ParseStore(file);
			}
		}
	}

	public class ParseQuery<T> where T : ParseObject {
		private readonly string className;
		private readonly ParseStore store;
		private readonly List<(string key, object value)> filters = new List<(string, object)>();
		private readonly List<(string key, bool descending)> order = new List<(string, bool)>();
		private int skip;
		/// <summary>
		/// With no Limit call this stub returns every match, whereas the Parse server caps such a
		/// query at 100 results.
		/// </summary>
		private int limit = int.MaxValue;

		internal ParseQuery(string className, ParseStore store) {
			this.className = className;
			this.store = store;
		}

		/// <summary>
		/// Each builder method here changes this query and returns it, unlike Parse's ParseQuery,
		/// whose methods leave the query as it was and return a new one. A query reused after a
		/// call here keeps the added filter.
		/// </summary>
		public ParseQuery<T> WhereEqualTo(string key, object value) {
			filters.Add((key, ParseStore.normalize(value)));
			return this;
		}

		public ParseQuery<T> OrderBy(string key) {
			order.Clear();
			return ThenBy(key);
		}

		public ParseQuery<T> OrderByDescending(string key) {
			order.Clear();
			order.Add((key, true));
			return this;
		}

		public ParseQuery<T> ThenBy(string key) {
			order.Add((key, false));
			return this;
		}

		public ParseQuery<T> Skip(int count) {
			skip = count;
			return this;
		}

		public ParseQuery<T> Limit(int count) {
			limit = count;
			return this;
		}

		public Task<IEnumerable<T>> FindAsync() {
			return Task.Run(() => find());
		}

		// No match ends the task faulted, as on the server.
		public Task<T> FirstAsync() {
			// A query with no match ends faulted with InvalidOperationException here, while Parse
			// faults it with a ParseException whose code is ObjectNotFound.
			return Task.Run(() => find().FirstOrDefault() ?? throw new InvalidOperationException("No " + className + " matches the query"));
		}

		private IEnumerable<T> find() {
			List<Dictionary<string, object>> found = store.query(className, rows => {
				IOrderedEnumerable<Dictionary<string, object>> sorted = rows.Where(r => filters.All(f => Equals(r.GetValueOrDefault(f.key), f.value))).OrderBy(r => 0);
				foreach((string key, bool descending) in order) {
					sorted = descending ? sorted.ThenByDescending(r => r.GetValueOrDefault(key), ParseStore.comparer) : sorted.ThenBy(r => r.GetValueOrDefault(key), ParseStore.comparer);
				}
				return sorted.Skip(skip).Take(limit);
			});
			return found.Select(d => (T)new ParseObject(className, d, store)).ToList();
		}
	}

	internal class ParseStore {
		internal static readonly Comparer<object> comparer = Comparer<object>.Create((a, b) =>
			a == null || b == null ? (a == null ? 0 : 1) - (b == null ? 0 : 1)
			: a is double x && b is double y ? x.CompareTo(y) : string.CompareOrdinal(a.ToString(), b.ToString()));
		private readonly string file;
		private DateTime written;
		private readonly Dictionary<string, List<Dictionary<string, object>>> classes = new Dictionary<string, List<Dictionary<string, object>>>();

		internal ParseStore(string file) {
			this.file = file;
			if(File.Exists(file)) {
				foreach(var c in JsonSerializer.Deserialize<Dictionary<string, List<Dictionary<string, JsonElement>>>>(File.ReadAllText(file))) {
					classes[c.Key] = c.Value.Select(row => row.ToDictionary(v => v.Key, v => normalize(v.Value))).ToList();
				}
			}
			written = File.GetLastWriteTimeUtc(file);
		}

		internal bool unchanged(string path) {
			lock(this) {
				return path == file && File.GetLastWriteTimeUtc(file) == written;
			}
		}

		// Numbers are kept as double, so that an int and a number read from the file compare equal.
		internal static object normalize(object value) {
			if(value is JsonElement e) {
				return e.ValueKind == JsonValueKind.Number ? e.GetDouble() : e.ValueKind == JsonValueKind.String ? e.GetString()
					: e.ValueKind == JsonValueKind.True || e.ValueKind == JsonValueKind.False ? e.GetBoolean() : null;
			}
			return value is int || value is long || value is float ? Convert.ToDouble(value) : value;
		}

		internal List<Dictionary<string, object>> query(string className, Func<IEnumerable<Dictionary<string, object>>, IEnumerable<Dictionary<string, object>>> select) {
			lock(this) {
				return select(classes.GetValueOrDefault(className) ?? new List<Dictionary<string, object>>()).Select(r => new Dictionary<string, object>(r)).ToList();
			}
		}

		internal void save(string className, Dictionary<string, object> data) {
			lock(this) {
				if(!classes.ContainsKey(className)) {
					classes[className] = new List<Dictionary<string, object>>();
				}
				List<Dictionary<string, object>> rows = classes[className];
				int index = rows.FindIndex(r => data.ContainsKey("objectId") && Equals(r.GetValueOrDefault("objectId"), data["objectId"]));
				if(index < 0) {
					data["objectId"] = Guid.NewGuid().ToString("N");
					data["createdAt"] = DateTime.UtcNow.ToString("o");
					rows.Add(new Dictionary<string, object>(data));
				} else {
					rows[index] = new Dictionary<string, object>(data);
				}
				File.WriteAllText(file, JsonSerializer.Serialize(classes));
				written = File.GetLastWriteTimeUtc(file);
			}
		}
	}
}
