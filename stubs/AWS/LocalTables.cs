// Stand-in for the AWS Mobile SDK for Unity (DynamoDB): the tables of one region kept on this machine, one JSON file per table under Application.persistentDataPath.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Amazon.DynamoDBv2.Model;
using Newtonsoft.Json.Linq;

namespace Amazon.DynamoDBv2
{
    using Item = Dictionary<string, AttributeValue>;

    internal sealed class KeyDef
    {
        public string Name, Type; // Type: "S" or "N"
        public KeyDef(string name, string type) { Name = name; Type = type; }
    }

    internal sealed class IndexDef
    {
        public string Name; public KeyDef Hash, Range;
    }

    /// <summary>A table as the account has it: name, key schema and global secondary indexes (projecting all attributes).</summary>
    internal sealed class TableSchema
    {
        public string Name; public KeyDef Hash, Range;
        public Dictionary<string, IndexDef> Indexes = new Dictionary<string, IndexDef>();
        public IEnumerable<KeyDef> Keys { get { yield return Hash; if (Range != null) yield return Range; } }
    }

    /// <summary>
    /// The DynamoDB tables of one region. The account's tables are those the game's data classes declare with
    /// [DynamoDBTable] (keys from [DynamoDBHashKey]/[DynamoDBRangeKey]) plus the ones it reaches only through the
    /// low-level client (listed below with their indexes). Any other table name answers ResourceNotFoundException.
    /// Items live in {persistentDataPath}/aws/{region}/dynamodb/{table}.json: a JSON array of items, each an object
    /// mapping attribute names to {"S": "text"} or {"N": "123"}. A test or the start may write such a file first.
    /// </summary>
    internal sealed class LocalTables
    {
        // Tables reached only through queries, scans and updates of the low-level client, and the indexes the
        // queries name (IndexName).
        static readonly TableSchema[] LowLevelTables =
        {
            new TableSchema { Name = "gp_useremaildata", Hash = new KeyDef("Email_Id", "S") },
            new TableSchema { Name = "cc_gift_tournament_details", Hash = new KeyDef("Id", "N") },
            new TableSchema { Name = "cc_level_tournament", Hash = new KeyDef("Id", "N") },
        };
        static readonly (string table, string index, KeyDef hash)[] GlobalIndexes =
        {
            ("cc_userprofile", "FB_Id-index", new KeyDef("FB_Id", "S")),
            ("cc_userprofile", "AdvertisingId-index", new KeyDef("AdvertisingId", "S")),
            ("cc_purchasedetails", "Unique_Id-index", new KeyDef("Unique_Id", "S")),
        };

        static readonly Dictionary<string, TableSchema> schemas = new Dictionary<string, TableSchema>();
        static readonly HashSet<Assembly> scanned = new HashSet<Assembly>();
        static readonly Dictionary<string, LocalTables> regions = new Dictionary<string, LocalTables>();
        static readonly object gate = new object();

        readonly string region;
        readonly Dictionary<string, TableFile> files = new Dictionary<string, TableFile>();

        LocalTables(string region) { this.region = region; }

        public static LocalTables For(RegionEndpoint region)
        {
            lock (gate)
            {
                if (!regions.TryGetValue(region.SystemName, out var t)) regions[region.SystemName] = t = new LocalTables(region.SystemName);
                return t;
            }
        }

        // ------------------------------------------------------------ schemas

        internal static void Register(TableSchema s)
        {
            lock (gate)
            {
                if (schemas.ContainsKey(s.Name)) return;
                foreach (var (table, index, hash) in GlobalIndexes)
                    if (table == s.Name) s.Indexes[index] = new IndexDef { Name = index, Hash = hash };
                schemas[s.Name] = s;
            }
        }

        static void ScanAssemblies()
        {
            foreach (var s in LowLevelTables) Register(s);
            foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                lock (gate) { if (!scanned.Add(asm)) continue; }
                var n = asm.GetName().Name ?? "";
                if (n.StartsWith("System") || n.StartsWith("Microsoft") || n.StartsWith("Newtonsoft") || n.StartsWith("xunit") || n == "netstandard" || n == "mscorlib") continue;
                Type[] types;
                try { types = asm.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
                foreach (var t in types)
                    if (t.GetCustomAttribute<DataModel.DynamoDBTableAttribute>(false) != null)
                    {
                        var s = DataModel.ItemMap.Of(t).Schema();
                        if (s != null) Register(s);
                    }
            }
        }

        internal static TableSchema Schema(string table)
        {
            if (string.IsNullOrEmpty(table))
                throw new AmazonDynamoDBException("1 validation error detected: Value null at 'tableName' failed to satisfy constraint: Member must not be null");
            ScanAssemblies();
            lock (gate)
            {
                if (schemas.TryGetValue(table, out var s)) return s;
            }
            throw new ResourceNotFoundException("Requested resource not found: Table: " + table + " not found");
        }

        // ------------------------------------------------------------ storage

        sealed class TableFile
        {
            public string Path; public DateTime Stamp; public List<Item> Items = new List<Item>();
        }

        string FolderPath => Runtime.ServiceCalls.DataFolder(region, "dynamodb");

        /// <summary>The table's items, read again when the file changed on disk since it was last read or written.</summary>
        List<Item> Items(TableSchema s)
        {
            var path = System.IO.Path.Combine(FolderPath, s.Name + ".json");
            lock (gate)
            {
                if (!files.TryGetValue(path, out var f)) files[path] = f = new TableFile { Path = path, Stamp = DateTime.MinValue };
                var stamp = File.Exists(path) ? File.GetLastWriteTimeUtc(path) : DateTime.MinValue;
                if (stamp != f.Stamp)
                {
                    f.Items = stamp == DateTime.MinValue ? new List<Item>() : Read(path);
                    f.Stamp = stamp;
                }
                return f.Items;
            }
        }

        static List<Item> Read(string path)
        {
            var list = new List<Item>();
            var arr = JArray.Parse(File.ReadAllText(path));
            foreach (JObject o in arr)
            {
                var item = new Item();
                foreach (var p in o.Properties())
                {
                    var v = (JObject)p.Value;
                    // Only S and N values are read from the file, so an attribute stored as any
                    // other type, such as BOOL, L, M or a set, is silently dropped here, whereas
                    // DynamoDB keeps all of those types.
                    if (v["S"] != null) item[p.Name] = new AttributeValue { S = (string)v["S"] };
                    else if (v["N"] != null) item[p.Name] = new AttributeValue { N = (string)v["N"] };
                }
                list.Add(item);
            }
            return list;
        }

        void Write(TableSchema s)
        {
            var path = System.IO.Path.Combine(FolderPath, s.Name + ".json");
            lock (gate)
            {
                var items = Items(s);
                var arr = new JArray();
                foreach (var item in items)
                {
                    var o = new JObject();
                    foreach (var kv in item)
                        o[kv.Key] = kv.Value.S != null ? new JObject { ["S"] = kv.Value.S } : new JObject { ["N"] = kv.Value.N };
                    arr.Add(o);
                }
                Directory.CreateDirectory(FolderPath);
                File.WriteAllText(path, arr.ToString());
                files[path].Stamp = File.GetLastWriteTimeUtc(path);
            }
        }

        // ------------------------------------------------------------ keys and items

        static bool SameKey(TableSchema s, Item a, Item b) => s.Keys.All(k => a.TryGetValue(k.Name, out var x) && b.TryGetValue(k.Name, out var y) && AttributeValues.Equal(x, y));

        /// <summary>A request key: exactly the table's key attributes, of the right types.</summary>
        static void CheckKey(TableSchema s, Item key)
        {
            if (key == null || key.Count != s.Keys.Count()) throw new AmazonDynamoDBException("The provided key element does not match the schema");
            foreach (var k in s.Keys)
            {
                if (!key.TryGetValue(k.Name, out var v)) throw new AmazonDynamoDBException("The provided key element does not match the schema");
                AttributeValues.Check(v);
                if (AttributeValues.TypeOf(v) != k.Type) throw new AmazonDynamoDBException("The provided key element does not match the schema");
                if (v.S == "") throw new AmazonDynamoDBException("One or more parameter values are not valid. The AttributeValue for a key attribute cannot contain an empty string value. Key: " + k.Name);
            }
        }

        /// <summary>A whole item to store: values set, key attributes present and typed, index keys typed and non-empty.</summary>
        static void CheckItem(TableSchema s, Item item)
        {
            foreach (var v in item.Values) AttributeValues.Check(v);
            foreach (var k in s.Keys)
            {
                if (!item.TryGetValue(k.Name, out var v)) throw new AmazonDynamoDBException("One or more parameter values were invalid: Missing the key " + k.Name + " in the item");
                if (AttributeValues.TypeOf(v) != k.Type) throw new AmazonDynamoDBException("One or more parameter values were invalid: Type mismatch for key " + k.Name + " expected: " + k.Type + " actual: " + AttributeValues.TypeOf(v));
                if (v.S == "") throw new AmazonDynamoDBException("One or more parameter values are not valid. The AttributeValue for a key attribute cannot contain an empty string value. Key: " + k.Name);
            }
            foreach (var ix in s.Indexes.Values)
                foreach (var k in new[] { ix.Hash, ix.Range }.Where(k => k != null))
                {
                    if (!item.TryGetValue(k.Name, out var v)) continue;
                    if (AttributeValues.TypeOf(v) != k.Type) throw new AmazonDynamoDBException("One or more parameter values were invalid: Type mismatch for Index Key " + k.Name + " Expected: " + k.Type + " Actual: " + AttributeValues.TypeOf(v) + " IndexName: " + ix.Name);
                    if (v.S == "") throw new AmazonDynamoDBException("One or more parameter values are not valid. A value specified for a secondary index key is not supported. The AttributeValue for a key attribute cannot contain an empty string value. IndexName: " + ix.Name + ", IndexKey: " + k.Name);
                }
        }

        static Item KeyOf(TableSchema s, Item item, IndexDef index)
        {
            var key = new Item();
            foreach (var k in s.Keys) key[k.Name] = AttributeValues.Copy(item[k.Name]);
            if (index != null)
                foreach (var k in new[] { index.Hash, index.Range }.Where(k => k != null)) key[k.Name] = AttributeValues.Copy(item[k.Name]);
            return key;
        }

        static Item Project(Item item, List<string> projection)
        {
            if (projection == null) return AttributeValues.Copy(item);
            var o = new Item();
            foreach (var n in projection) if (item.TryGetValue(n, out var v)) o[n] = AttributeValues.Copy(v);
            return o;
        }

        // ------------------------------------------------------------ operations used by the DataModel

        public Item GetItem(TableSchema s, Item key)
        {
            CheckKey(s, key);
            var found = Items(s).FirstOrDefault(i => SameKey(s, i, key));
            return found == null ? null : AttributeValues.Copy(found);
        }

        /// <summary>Sets the given attributes on the item with their key (creating it) and removes the named ones.</summary>
        public void SaveItem(TableSchema s, Item values, IEnumerable<string> remove)
        {
            var key = new Item();
            foreach (var k in s.Keys)
                if (values.TryGetValue(k.Name, out var v)) key[k.Name] = v;
                else throw new AmazonDynamoDBException("One or more parameter values were invalid: Missing the key " + k.Name + " in the item");
            lock (gate)
            {
                var items = Items(s);
                var existing = items.FirstOrDefault(i => SameKey(s, i, key));
                var next = existing == null ? new Item() : AttributeValues.Copy(existing);
                foreach (var kv in values) next[kv.Key] = AttributeValues.Copy(kv.Value);
                foreach (var r in remove) next.Remove(r);
                CheckItem(s, next);
                if (existing != null) items[items.IndexOf(existing)] = next; else items.Add(next);
                Write(s);
            }
        }

        // ------------------------------------------------------------ low-level operations

        static void NoMixing(string op, (string name, bool set)[] nonExpression, (string name, bool set)[] expression)
        {
            var ne = nonExpression.Where(p => p.set).Select(p => p.name).ToList();
            var ex = expression.Where(p => p.set).Select(p => p.name).ToList();
            if (ne.Count > 0 && ex.Count > 0)
                throw new AmazonDynamoDBException("Can not use both expression and non-expression parameters in the same request: Non-expression parameters: {" + string.Join(", ", ne) + "} Expression parameters: {" + string.Join(", ", ex) + "}");
        }

        static bool Set(string s) => !string.IsNullOrEmpty(s);
        static bool Set<T>(ICollection<T> c) => c != null && c.Count > 0;

        /// <summary>Key condition on the hash key (=) and at most the range key; Condition objects of the legacy form.</summary>
        static Cond KeyCondition(string text, Dictionary<string, Condition> legacy, ExpressionContext ctx, KeyDef hash, KeyDef range)
        {
            var parts = new List<(string attr, string op, Cond cond)>();
            if (Set(text))
            {
                var c = ExpressionParser.Condition(text, ctx);
                void Walk(Cond x)
                {
                    if (x is AndCond a) { Walk(a.L); Walk(a.R); return; }
                    if (x is CmpCond cmp && cmp.A is PathOperand pa && cmp.B is ValueOperand && cmp.Op != "<>") { parts.Add((pa.Name, cmp.Op, x)); return; }
                    if (x is CmpCond cmp2 && cmp2.B is PathOperand pb && cmp2.A is ValueOperand && cmp2.Op != "<>") { parts.Add((pb.Name, cmp2.Op, x)); return; }
                    if (x is BetweenCond b && b.X is PathOperand pbx) { parts.Add((pbx.Name, "BETWEEN", x)); return; }
                    if (x is FuncCond f && f.Func == "begins_with") { parts.Add((((PathOperand)f.Args[0]).Name, "begins_with", x)); return; }
                    throw new AmazonDynamoDBException("Invalid operator used in KeyConditionExpression: " + (x is OrCond ? "OR" : x is NotCond ? "NOT" : x is InCond ? "IN" : x is FuncCond ff ? ff.Func : "<>"));
                }
                Walk(c);
            }
            else
            {
                foreach (var kv in legacy)
                {
                    var op = kv.Value.ComparisonOperator?.Value ?? "";
                    var vals = kv.Value.AttributeValueList ?? new List<AttributeValue>();
                    foreach (var v in vals) AttributeValues.Check(v);
                    var path = new PathOperand { Name = kv.Key };
                    Cond c;
                    int want = op == "BETWEEN" ? 2 : 1;
                    if (vals.Count != want)
                        throw new AmazonDynamoDBException("One or more parameter values were invalid: Invalid number of argument(s) for the " + op + " ComparisonOperator");
                    switch (op)
                    {
                        case "EQ": c = new CmpCond { Op = "=", A = path, B = new ValueOperand { Value = vals[0] } }; break;
                        case "LT": c = new CmpCond { Op = "<", A = path, B = new ValueOperand { Value = vals[0] } }; break;
                        case "LE": c = new CmpCond { Op = "<=", A = path, B = new ValueOperand { Value = vals[0] } }; break;
                        case "GT": c = new CmpCond { Op = ">", A = path, B = new ValueOperand { Value = vals[0] } }; break;
                        case "GE": c = new CmpCond { Op = ">=", A = path, B = new ValueOperand { Value = vals[0] } }; break;
                        case "BEGINS_WITH": c = new FuncCond { Func = "begins_with", Args = new List<Operand> { path, new ValueOperand { Value = vals[0] } } }; break;
                        case "BETWEEN": c = new BetweenCond { X = path, Lo = new ValueOperand { Value = vals[0] }, Hi = new ValueOperand { Value = vals[1] } }; break;
                        default: throw new AmazonDynamoDBException("Attempted conditional constraint is not an indexable operation");
                    }
                    parts.Add((kv.Key, op == "EQ" ? "=" : op, c));
                }
            }
            if (!parts.Any(p => p.attr == hash.Name && p.op == "="))
                throw new AmazonDynamoDBException("Query condition missed key schema element: " + hash.Name);
            foreach (var p in parts)
                if (p.attr != hash.Name && (range == null || p.attr != range.Name))
                    throw new AmazonDynamoDBException("Query condition missed key schema element" + (range != null ? ": " + range.Name : ""));
            if (parts.Count > (range == null ? 1 : 2) || parts.GroupBy(p => p.attr).Any(g => g.Count() > 1))
                throw new AmazonDynamoDBException("KeyConditionExpressions must only contain one condition per key");
            Cond all = null;
            foreach (var p in parts) all = all == null ? p.cond : new AndCond { L = all, R = p.cond };
            return all;
        }

        /// <summary>Walks items in order from the start key, up to the limit; answers the page and the key to go on from.</summary>
        static (List<Item> page, Item lastKey) Page(TableSchema s, IndexDef index, List<Item> ordered, Item startKey, int limit, Cond filter, List<string> projection)
        {
            int start = 0;
            if (Set(startKey))
            {
                foreach (var v in startKey.Values) AttributeValues.Check(v);
                int at = ordered.FindIndex(i => SameKey(s, i, startKey));
                if (at < 0 && s.Keys.Any(k => !startKey.ContainsKey(k.Name)))
                    throw new AmazonDynamoDBException("The provided starting key is invalid: The provided key element does not match the schema");
                start = at + 1;
            }
            if (limit < 0) throw new AmazonDynamoDBException("1 validation error detected: Value '" + limit + "' at 'limit' failed to satisfy constraint: Member must have value greater than or equal to 1");
            var page = new List<Item>(); Item last = null;
            // A Limit of 0 is taken as unset and lets the page run to the last item, and nothing
            // else ends a page early, whereas DynamoDB also stops a Query or Scan page once about
            // 1 MB of data has been read.
            int end = limit > 0 ? Math.Min(ordered.Count, start + limit) : ordered.Count;
            for (int i = start; i < end; i++)
                if (filter == null || filter.Eval(ordered[i])) page.Add(Project(ordered[i], projection));
            if (end < ordered.Count) last = KeyOf(s, ordered[end - 1], index);
            return (page, last);
        }

        public QueryResponse Query(QueryRequest r)
        {
            var s = Schema(r.TableName);
            IndexDef index = null;
            if (Set(r.IndexName) && !s.Indexes.TryGetValue(r.IndexName, out index))
                throw new AmazonDynamoDBException("The table does not have the specified index: " + r.IndexName);
            NoMixing("Query", new[] { ("KeyConditions", Set(r.KeyConditions)) },
                new[] { ("KeyConditionExpression", Set(r.KeyConditionExpression)), ("FilterExpression", Set(r.FilterExpression)), ("ProjectionExpression", Set(r.ProjectionExpression)) });
            if (!Set(r.KeyConditions) && !Set(r.KeyConditionExpression))
                throw new AmazonDynamoDBException("Either the KeyConditions or KeyConditionExpression parameter must be specified in the request.");
            bool expressions = Set(r.KeyConditionExpression) || Set(r.FilterExpression) || Set(r.ProjectionExpression);
            if (!expressions && Set(r.ExpressionAttributeValues)) throw new AmazonDynamoDBException("ExpressionAttributeValues can only be specified when using expressions");
            if (!expressions && Set(r.ExpressionAttributeNames)) throw new AmazonDynamoDBException("ExpressionAttributeNames can only be specified when using expressions");

            var ctx = new ExpressionContext(r.ExpressionAttributeNames, r.ExpressionAttributeValues);
            var hash = index?.Hash ?? s.Hash; var range = index != null ? index.Range : s.Range;
            var key = KeyCondition(r.KeyConditionExpression, r.KeyConditions, ctx, hash, range);
            var filter = Set(r.FilterExpression) ? ExpressionParser.Condition(r.FilterExpression, ctx) : null;
            var projection = Set(r.ProjectionExpression) ? ExpressionParser.Projection(r.ProjectionExpression, ctx) : null;
            if (expressions) ctx.CheckAllUsed();
            if (filter != null && ContainsKeyAttr(filter, hash, range))
                throw new AmazonDynamoDBException("Filter Expression can only contain non-primary key attributes: Primary key attribute: " + (FirstKeyAttr(filter, hash, range)));

            List<Item> ordered;
            lock (gate)
            {
                ordered = Items(s).Where(i => i.ContainsKey(hash.Name) && (range == null || i.ContainsKey(range.Name)))
                    .Where(key.Eval).Select(AttributeValues.Copy).ToList();
            }
            if (range != null)
            {
                ordered.Sort((a, b) => AttributeValues.Compare(a[range.Name], b[range.Name]) ?? 0);
                if (!r.ScanIndexForward) ordered.Reverse();
            }
            var (page, last) = Page(s, index, ordered, r.ExclusiveStartKey, r.Limit, filter, projection);
            var resp = new QueryResponse { Items = page };
            if (last != null) resp.LastEvaluatedKey = last;
            return resp;
        }

        static IEnumerable<string> Paths(Cond c)
        {
            IEnumerable<string> Of(Operand o) => o is PathOperand p ? new[] { p.Name } : Array.Empty<string>();
            switch (c)
            {
                case AndCond a: return Paths(a.L).Concat(Paths(a.R));
                case OrCond o: return Paths(o.L).Concat(Paths(o.R));
                case NotCond n: return Paths(n.C);
                case CmpCond m: return Of(m.A).Concat(Of(m.B));
                case BetweenCond b: return Of(b.X).Concat(Of(b.Lo)).Concat(Of(b.Hi));
                case InCond i: return Of(i.X).Concat(i.Set.SelectMany(Of));
                case FuncCond f: return f.Args.SelectMany(Of);
            }
            return Array.Empty<string>();
        }
        static bool ContainsKeyAttr(Cond c, KeyDef hash, KeyDef range) => FirstKeyAttr(c, hash, range) != null;
        static string FirstKeyAttr(Cond c, KeyDef hash, KeyDef range) => Paths(c).FirstOrDefault(p => p == hash.Name || (range != null && p == range.Name));

        public ScanResponse Scan(ScanRequest r)
        {
            var s = Schema(r.TableName);
            bool expressions = Set(r.FilterExpression) || Set(r.ProjectionExpression);
            if (!expressions && Set(r.ExpressionAttributeValues)) throw new AmazonDynamoDBException("ExpressionAttributeValues can only be specified when using expressions");
            if (!expressions && Set(r.ExpressionAttributeNames)) throw new AmazonDynamoDBException("ExpressionAttributeNames can only be specified when using expressions");
            var ctx = new ExpressionContext(r.ExpressionAttributeNames, r.ExpressionAttributeValues);
            var filter = Set(r.FilterExpression) ? ExpressionParser.Condition(r.FilterExpression, ctx) : null;
            var projection = Set(r.ProjectionExpression) ? ExpressionParser.Projection(r.ProjectionExpression, ctx) : null;
            if (expressions) ctx.CheckAllUsed();
            List<Item> ordered;
            // Scan hands items back in the order they sit in the table's file, whereas DynamoDB
            // reads across its partitions and promises no particular scan order.
            lock (gate) { ordered = Items(s).Select(AttributeValues.Copy).ToList(); }
            var (page, last) = Page(s, null, ordered, r.ExclusiveStartKey, r.Limit, filter, projection);
            var resp = new ScanResponse { Items = page };
            if (last != null) resp.LastEvaluatedKey = last;
            return resp;
        }

        /// <summary>
        /// Only the key, UpdateExpression and its attribute names and values are read:
        /// ConditionExpression is never evaluated and ReturnValues is ignored, so the update always
        /// goes through and the response is always empty, whereas DynamoDB refuses an update whose
        /// condition fails and returns the attributes that ReturnValues asks for.
        /// </summary>
        public UpdateItemResponse UpdateItem(UpdateItemRequest r)
        {
            var s = Schema(r.TableName);
            CheckKey(s, r.Key);
            if (!Set(r.UpdateExpression))
            {
                if (Set(r.ExpressionAttributeValues)) throw new AmazonDynamoDBException("ExpressionAttributeValues can only be specified when using expressions");
                if (Set(r.ExpressionAttributeNames)) throw new AmazonDynamoDBException("ExpressionAttributeNames can only be specified when using expressions");
            }
            var ctx = new ExpressionContext(r.ExpressionAttributeNames, r.ExpressionAttributeValues);
            var actions = Set(r.UpdateExpression) ? ExpressionParser.Update(r.UpdateExpression, ctx) : new List<UpdateAction>();
            ctx.CheckAllUsed();
            foreach (var a in actions)
                if (s.Keys.Any(k => k.Name == a.Path))
                    throw new AmazonDynamoDBException("One or more parameter values were invalid: Cannot update attribute " + a.Path + ". This attribute is part of the key");

            lock (gate)
            {
                var items = Items(s);
                var existing = items.FirstOrDefault(i => SameKey(s, i, r.Key));
                var item = existing == null ? AttributeValues.Copy(r.Key) : AttributeValues.Copy(existing);
                var before = AttributeValues.Copy(item);
                AttributeValue Operand(Operand o)
                {
                    var v = o.Eval(before);
                    if (v == null) throw new AmazonDynamoDBException("The provided expression refers to an attribute that does not exist in the item");
                    return v;
                }
                foreach (var a in actions)
                {
                    switch (a.Kind)
                    {
                        case "SET":
                        {
                            AttributeValue v = a.IfNotExistsDefault != null ? (a.A.Eval(before) ?? Operand(a.IfNotExistsDefault)) : Operand(a.A);
                            if (a.Op != null)
                            {
                                var b = Operand(a.B);
                                if (v.N == null || b.N == null) throw new AmazonDynamoDBException("An operand in the update expression has an incorrect data type");
                                var x = AttributeValues.ParseNumber(v.N); var y = AttributeValues.ParseNumber(b.N);
                                v = new AttributeValue { N = AttributeValues.Canonical(a.Op == "+" ? x + y : x - y) };
                            }
                            item[a.Path] = AttributeValues.Copy(v);
                            break;
                        }
                        case "ADD":
                        {
                            var add = Operand(a.A);
                            if (add.N == null) throw new AmazonDynamoDBException("Invalid UpdateExpression: Incorrect operand type for operator or function; operator: ADD, operand type: STRING");
                            if (before.TryGetValue(a.Path, out var cur))
                            {
                                if (cur.N == null) throw new AmazonDynamoDBException("An operand in the update expression has an incorrect data type");
                                item[a.Path] = new AttributeValue { N = AttributeValues.Canonical(AttributeValues.ParseNumber(cur.N) + AttributeValues.ParseNumber(add.N)) };
                            }
                            else item[a.Path] = AttributeValues.Copy(add);
                            break;
                        }
                        case "REMOVE":
                            item.Remove(a.Path);
                            break;
                    }
                }
                CheckItem(s, item);
                if (existing != null) items[items.IndexOf(existing)] = item; else items.Add(item);
                Write(s);
            }
            return new UpdateItemResponse();
        }

        public BatchWriteItemResponse BatchWriteItem(BatchWriteItemRequest r)
        {
            var all = (r.RequestItems ?? new Dictionary<string, List<WriteRequest>>()).SelectMany(kv => (kv.Value ?? new List<WriteRequest>()).Select(w => (table: kv.Key, w))).ToList();
            if (all.Count == 0)
                throw new AmazonDynamoDBException("1 validation error detected: Value null at 'requestItems' failed to satisfy constraint: Member must have length greater than or equal to 1");
            if (all.Count > 25)
                throw new AmazonDynamoDBException("Too many items requested for the BatchWriteItem call");
            // The whole batch is checked before anything is written: one bad item refuses the call.
            var checkedItems = new List<(TableSchema s, Item item)>();
            foreach (var (table, w) in all)
            {
                var s = Schema(table);
                // Only PutRequest entries are accepted: a WriteRequest that carries just a
                // DeleteRequest is refused here, whereas DynamoDB deletes the item with that key.
                if (w?.PutRequest == null)
                    throw new AmazonDynamoDBException("One or more parameter values were invalid: A WriteRequest must contain a PutRequest or a DeleteRequest");
                var item = w.PutRequest.Item ?? new Item();
                CheckItem(s, item);
                if (checkedItems.Any(c => c.s == s && SameKey(s, c.item, item)))
                    throw new AmazonDynamoDBException("Provided list of item keys contains duplicates");
                checkedItems.Add((s, item));
            }
            lock (gate)
            {
                foreach (var group in checkedItems.GroupBy(c => c.s))
                {
                    var items = Items(group.Key);
                    foreach (var (s, item) in group)
                    {
                        var copy = AttributeValues.Copy(item);
                        int at = items.FindIndex(i => SameKey(s, i, item));
                        if (at >= 0) items[at] = copy; else items.Add(copy);
                    }
                    Write(group.Key);
                }
            }
            // No UnprocessedItems are ever reported, whereas DynamoDB may hand part of a batch
            // back as unprocessed when throughput runs short.
            return new BatchWriteItemResponse();
        }
    }
}
