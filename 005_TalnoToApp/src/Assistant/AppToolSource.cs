/*
 * Exposes the app's own state and database metadata to the assistant as eight in-process tools,
 * each described by a name, a JSON argument schema and an Invoke delegate that returns a compact
 * JSON string. Tools that read or change the shell run their work through RunOnUiThread. The
 * project and connection listings run on the calling thread. The metadata tools first resolve a
 * connection with ResolveConnection, then query the metadata service, then filter, sort and shape
 * the objects into JSON. The hub, the metadata service and the projects adapter are fixed in the
 * constructor and shared by every tool.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using TalnoTo.App.Modules;
using TalnoTo.Contracts;
using TalnoTo.Mcp;
using TalnoTo.Models;
using Newtonsoft.Json.Linq;

namespace TalnoTo.App.Assistant
{
    /// <summary>
    /// Expone al asistente, como herramientas MCP en el mismo proceso, el contexto de la app (proyectos, conexiones,
    /// pestañas y módulos), los metadatos de base de datos y algunas acciones del shell (traer una pestaña al frente, avisos).
    ///
    /// Las herramientas de metadatos operan sobre la conexión que elija cada llamada (argumento <c>connectionId</c>);
    /// si se omite, se usa la conexión activa del IDE.
    /// </summary>
    public sealed class AppToolSource : IMcpToolSource
    {
        /// <summary>
        /// Upper bound on the characters of view or routine source that db.getDefinition returns.
        /// Longer text is cut to this length and flagged as truncated.
        /// </summary>
        const int DefinitionMaxChars = 4000;

        /// <summary>
        /// Source of the shell, the projects, the module manager and the default metadata service.
        /// Every UI and context tool dereferences it, so a null hub leaves only schema building
        /// usable.
        /// </summary>
        private readonly HostServiceHub hub;
        /// <summary>
        /// Metadata backend used by db.getObjects and db.getDefinition to list objects and fetch
        /// source text.
        /// </summary>
        private readonly IMetadataService metaSvc;
        /// <summary>
        /// Connection-level view over the projects, used to list connections, look them up by Guid
        /// and read the active connection. It is null when the hub is null.
        /// </summary>
        private readonly ProjectsAdapter projectsEx;

        /// <summary>
        /// An explicit metadata service wins over the hub's. With a null hub, both the adapter and
        /// the fallback metadata service stay null.
        /// </summary>
        public AppToolSource(HostServiceHub hub, IMetadataService metadata = null)
        {
            this.hub = hub;
            this.metaSvc = metadata ?? hub?.Metadata;
            this.projectsEx = hub == null ? null : new ProjectsAdapter(hub);
        }

        public IEnumerable<McpTool> GetTools()
        {
            // The Invoke delegates differ on purpose. Shell-reading and UI actions are marshalled
            // with RunOnUiThread. Project and connection listings are wrapped in completed tasks
            // on the caller's thread. Metadata tools are truly asynchronous. The cancellation
            // token is not forwarded to the work.
            return new[]
            {
                new McpTool
                {
                    Name = "app.getContext", Kind = ToolKind.Read,
                    Description = "Devuelve el contexto diferencial de la app (proyecto/conexión activos, pestañas del shell y estado de los módulos). Solo lectura. En este caso Conexión = conexión activa en IDE, que las herramientas de metadatos pueden reemplazar con su argumento connectionId.",
                    Example = "{}",
                    Invoke = (c, ct) => RunOnUiThread(() => Ok(AppContext()))
                },
                new McpTool
                {
                    Name = "app.listProjects", Kind = ToolKind.Read,
                    Description = "Lista los proyectos/azures del IDE (sus conexiones usan los connectionId entre herramientas). Necesario, por ejemplo, para db.compile si hay varias conexiones.",
                    Example = "{}",
                    Invoke = (c, ct) => Task.FromResult(Ok(ListProjects()))
                },
                new McpTool
                {
                    Name = "app.listConnections", Kind = ToolKind.Read,
                    Description = "Lista las conexiones de todos los proyectos con su id, nombre, proyecto padre, tipo, entorno y base. Para usar otra conexión en GetObjects/GetDefinition, db.compile o editor.execute, pasa el connectionId correspondiente (sin alterar la conexión activa del IDE).",
                    Example = "{}",
                    Invoke = (c, ct) => Task.FromResult(Ok(ListConnections()))
                },
                new McpTool
                {
                    Name = "db.getObjects", Kind = ToolKind.Read,
                    Description = "Lista/consulta objetos de base de datos (tablas, vistas, procedimientos, funciones, secuencias, triggers, sinónimos, paquetes) de la conexión dada (connectionId) o, si se omite, de la conexión activa en IDE. Útil para explorar la BD sin salir del IDE, y para proponerle al usuario pasarle el id de la conexión que quiera a esta u otra herramienta (p.ej. db.compile).",
                    SchemaJson = Schema(
                        Schema("connectionId", "string", "Id de la conexión a explorar (de app.listConnections)."),
                        Schema("kind", "string", "Filtro por tipo: lista con comas"),
                        Schema("schema", "string", "Filtro por esquema (sobre la conexión)"),
                        Schema("filtro", "string", "Filtro de nombre contiene (p.ej. custo)"),
                        Schema("includeDetails", "boolean", "Para tablas/vistas, incluye columnas, restricciones, índices y triggers detallados; el DDL y las filas deben pedirse con flags o herramientas específicas."),
                        Schema("page", "integer", "Página a devolver (desde 1)."),
                        Schema("limit", "integer", "Objetos por página (máximo 200, por defecto 50).")),
                    Example = "{ \"connectionId\": \"guid\", \"name\": \"custo\" }",
                    Invoke = (c, ct) => GetObjects(c, ct)
                },
                new McpTool
                {
                    Name = "db.getDefinition", Kind = ToolKind.Read,
                    Description = "Devuelve la definición de un objeto: columnas/PK/FK/índices/triggers de una tabla o vista, y la fuente de un procedimiento/función. Para tablas/vistas, por defecto no incluye DDL ni filas (muestra, tokens y análisis bajo demanda). Por defecto en la conexión activa del IDE; con connectionId, en la conexión indicada.",
                    SchemaJson = Schema(new[] { "name" },
                        Schema("name", "string", "Nombre del objeto"),
                        Schema("connectionId", "string", "Id de la conexión a explorar (de app.listConnections)."),
                        Schema("schema", "string", "Esquema (opcional; si hay varios con el mismo nombre hace falta)"),
                        Schema("kind", "string", "Filtro de tipo: table,view,procedure,function,sequence,trigger,synonym,package (opcional)")),
                    Example = "{ \"name\": \"CUSTO_PRODUCTO\", \"schema\": \"GESTION\" }",
                    Invoke = (c, ct) => GetDefinition(c, ct)
                },
                new McpTool
                {
                    Name = "app.listTabs", Kind = ToolKind.Read,
                    Description = "Lista las pestañas del shell de documentos (id estable, título, tipo y módulo original).",
                    Example = "{}",
                    Invoke = (c, ct) => RunOnUiThread(() => Ok(ListTabs()))
                },
                new McpTool
                {
                    Name = "editor.focusTab", Kind = ToolKind.UiAction,
                    Description = "Trae al frente una pestaña del shell de la app (id de tab, por ejemplo 'sql-editor-a1b2c3d4'). El acceso al SQL vía query.get usa el id de la conexión activa en IDE.",
                    SchemaJson = Schema(new[] { "id" }, Schema("id", "string", "Id de tab")),
                    Example = "{ \"tabId\": \"sql-editor-5f2a9c1b\" }",
                    Invoke = (c, ct) => RunOnUiThread(() => FocusTab(c))
                },
                new McpTool
                {
                    Name = "ui.flashStatus", Kind = ToolKind.UiAction,
                    Description = "Muestra un mensaje efímero de aviso en la barra superior de la app.",
                    SchemaJson = Schema(new[] { "message" }, Schema("message", "string", "Mensaje a mostrar")),
                    Example = "{ \"message\": \"Revisando custo_producto...\" }",
                    Invoke = (c, ct) => RunOnUiThread(() => FlashStatus(c))
                }
            };
        }

        /// <summary>
        /// Maps the shell's boolean answer to a tool result, so an unknown or missing id becomes an
        /// error rather than an exception.
        /// </summary>
        ToolResult FocusTab(McpCall c)
        {
            if (!hub.Shell.FocusTab(c.GetString("id"))) return ToolResult.Error("Pestaña no encontrada");
            return ToolResult.Ok("Pestaña activada");
        }

        /// <summary>
        /// Rejects null, empty or whitespace messages. Longer messages are cut to their first 300
        /// characters before being shown, for example 450 characters become 300.
        /// </summary>
        ToolResult FlashStatus(McpCall c)
        {
            var msg = c.GetString("message");
            if (string.IsNullOrWhiteSpace(msg)) return ToolResult.Error("message requerido");
            hub.Shell.ShowToast(msg.Length > 300 ? msg.Substring(0, 300) : msg);
            return ToolResult.Ok("Aviso mostrado");
        }

        /// <summary>
        /// Snapshot for app.getContext, built on the UI thread. Project and connection are JSON
        /// null when nothing is active. Tabs and modules reuse the same serializers as the listing
        /// tools.
        /// </summary>
        JObject AppContext()
        {
            var conn = projectsEx.ActiveConnection;
            return new JObject
            {
                ["Ambito"] = hub.Projects.ActiveProject == null ? null : hub.Projects.ActiveProject.Name,
                ["Conexion"] = conn == null ? null : ConnectionToJson(conn),
                ["Pestañas"] = ListTabsJson(hub.Shell.ListTabs()),
                ["Modulos"] = ListModulesJson(hub.Manager.Modules)
            };
        }

        /// <summary>
        /// Projects whose Info is null still appear, with null id, name and description and a
        /// connection count of 0, so the array length always equals the number of projects.
        /// </summary>
        JObject ListProjects()
        {
            var arr = new JArray();
            foreach (var p in hub.Projects.Projects)
            {
                arr.Add(new JObject
                {
                    ["id"] = p.Info == null ? null : p.Info.Id.ToString(),
                    ["name"] = p.Info == null ? null : p.Info.Name,
                    ["description"] = p.Info == null ? null : p.Info.Description,
                    ["available"] = p.IsAvailable,
                    ["connections"] = p.Info == null ? 0 : p.Info.Connections.Count
                });
            }
            return new JObject { ["proyectos"] = arr };
        }

        /// <summary>
        /// Each entry has the same shape as the connection in app.getContext, so the ids returned
        /// here can be passed back as connectionId.
        /// </summary>
        JObject ListConnections()
        {
            var arr = new JArray();
            foreach (var c in projectsEx.GetConnections())
                arr.Add(ConnectionToJson(c));
            return new JObject { ["connections"] = arr };
        }

        JArray ListTabs()
        {
            return ListTabsJson(hub.Shell.ListTabs());
        }

        /// <summary>
        /// Serializes every tab in the order given by the shell, including whether the assistant
        /// opened it and whether it is the active one.
        /// </summary>
        static JArray ListTabsJson(IEnumerable<ShellTabInfo> tabs)
        {
            var arr = new JArray();
            foreach (var t in tabs)
            {
                arr.Add(new JObject
                {
                    ["id"] = t.Id,
                    ["titulo"] = t.Title,
                    ["tipo"] = t.Kind,
                    ["modulo"] = t.ModuleId,
                    ["abiertaPorAsistente"] = t.OpenedByAssistant,
                    ["activa"] = t.IsActive
                });
            }
            return arr;
        }

        /// <summary>
        /// Module state is emitted as its enum name text rather than a number.
        /// </summary>
        static JArray ListModulesJson(IEnumerable<ModuleInfo> modules)
        {
            var arr = new JArray();
            foreach (var m in modules)
            {
                arr.Add(new JObject { ["id"] = m.Id, ["name"] = m.DisplayName, ["estado"] = m.State.ToString() });
            }
            return arr;
        }

        /// <summary>
        /// The connection id is written as Guid text, the same form that ResolveConnection parses
        /// back. Type and environment are written as enum names.
        /// </summary>
        internal static JObject ConnectionToJson(ConnectionRef c)
        {
            return new JObject
            {
                ["id"] = c.ConnectionId.ToString(),
                ["proyecto"] = c.ProjectName,
                ["name"] = c.ConnectionName,
                ["tipo"] = c.Type.ToString(),
                ["entorno"] = c.Environment.ToString(),
                ["base"] = c.DatabaseName
            };
        }

        // ---------------- metadata tools ----------------

        async Task<ToolResult> GetObjects(McpCall call, CancellationToken ct)
        {
            // Connection resolution comes first, so a bad connectionId is reported before any kind
            // or paging argument is examined.
            ConnectionRef conn;
            var cErr = ResolveConnection(call, out conn);
            if (cErr != null) return ToolResult.Error(cErr);
            var kinds = ParseObjectKinds(call.GetString("kind"));
            // None only arises when kind was given but none of its parts were recognized. A blank
            // kind means all kinds.
            if (kinds == ObjectKinds.None) return ToolResult.Error("kind no reconocido (usa: table,view,procedure,function,sequence,trigger,synonym,package)");
            var schema = call.GetString("schema");
            // A missing includeDetails argument casts to null and becomes false, so details are
            // opt-in.
            var includeDetails = ((bool?)call.Arguments["includeDetails"]).GetValueOrDefault();
            const int maxLimit = 200;
            const int defaultLimit = 50;
            // Page numbers below 1 are raised to 1. A page beyond the last one is not rejected and
            // simply yields an empty objects array.
            var page = Math.Max(1, ((int?)call.Arguments["page"]).GetValueOrDefault(1));
            // Limit is clamped to the range 1 to 200 and defaults to 50. For example, 500 becomes
            // 200 and 0 becomes 1.
            var limit = Math.Min(maxLimit, Math.Max(1, ((int?)call.Arguments["limit"]).GetValueOrDefault(defaultLimit)));
            var name = call.GetString("filtro");
            // The name filter is delegated to the service, while the schema filter is applied here
            // case-insensitively. The sort by schema, name and kind gives a stable order, so
            // consecutive pages do not overlap.
            var objects = (await metaSvc.GetObjectsAsync(conn, kinds, name).ConfigureAwait(false))
                .Where(o => string.IsNullOrEmpty(schema) || string.Equals(o.Schema, schema, StringComparison.OrdinalIgnoreCase))
                .OrderBy(o => o.Schema, StringComparer.OrdinalIgnoreCase)
                .ThenBy(o => o.Name, StringComparer.OrdinalIgnoreCase)
                .ThenBy(o => o.Kind)
                .ToList();
            // Ceiling division with a floor of 1. For example, 120 objects with limit 50 give
            // (120+49)/50 = 3 pages, and page 3 skips 100 and takes the remaining 20. Zero objects
            // still report 1 page.
            var totalPages = Math.Max(1, (objects.Count + limit - 1) / limit);
            var arr = new JArray(objects.Skip((page - 1) * limit).Take(limit).Select(o => ObjectJson(o, includeDetails)));
            return ToolResult.Ok(new JObject
            {
                ["connection"] = ConnectionToJson(conn),
                ["total"] = objects.Count,
                ["page"] = page,
                ["totalPages"] = totalPages,
                ["limit"] = limit,
                ["objetos"] = arr
            }.ToString(Newtonsoft.Json.Formatting.None));
        }

        /// <summary>
        /// Serves db.getDefinition by narrowing the service result to exactly one object, then
        /// enriching it with constraints, indexes, triggers and source text. The metadata calls
        /// share the connection resolved from connectionId or the active one.
        /// </summary>
        async Task<ToolResult> GetDefinition(McpCall call, CancellationToken ct)
        {
            ConnectionRef conn;
            var cErr = ResolveConnection(call, out conn);
            if (cErr != null) return ToolResult.Error(cErr);
            var name = call.GetString("name");
            var schema = call.GetString("schema");
            // Lowercased so it can be compared with ObjectKindText output. A package body reports
            // "cuerpo_de_paquete", so the filter "package" does not select it.
            var kindFilter = (call.GetString("kind") ?? string.Empty).ToLowerInvariant();

            // The service is queried with every kind and the name as a filter. The exact
            // case-insensitive name match below then discards partial hits the service may return.
            var all = await metaSvc.GetObjectsAsync(conn, ObjectKinds.AllWithExtra, name).ConfigureAwait(false);
            var match = all.Where(o => string.Equals(o.Name, name, StringComparison.OrdinalIgnoreCase)
                && (string.IsNullOrEmpty(schema) || string.Equals(o.Schema, schema, StringComparison.OrdinalIgnoreCase))
                && (kindFilter.Length == 0 || ObjectKindText(o) == kindFilter))
                .ToList();
            if (match.Count == 0)
                return ToolResult.Error("Objeto '" + name + "' no encontrado.");
            // Several objects with the same name across schemas or kinds are not an error. The
            // caller gets a successful result listing the candidates so it can retry with schema
            // or kind.
            if (match.Count > 1)
            {
                var amb = new JObject { ["ambiguo"] = true, ["message"] = "Hay más de un objeto con ese nombre, indica el esquema", ["candidatos"] = new JArray(match.Select(o => new JObject { ["schema"] = o.Schema, ["name"] = o.Name, ["kind"] = ObjectKindText(o) })) };
                return ToolResult.Ok(amb.ToString(Newtonsoft.Json.Formatting.None));
            }

            var obj = match[0];
            // Details are always included here, so columns, parameters and result columns come
            // along with the counts.
            var result = ObjectJson(obj, true);

            var table = obj as DbTable;
            var view = obj as DbView;
            var routine = obj as DbRoutine;
            if (table != null)
            {
                // Tables get constraints, indexes and triggers. Views get only triggers and
                // indexes. Routines and other kinds get none of these arrays.
                result["restricciones"] = new JArray(table.Constraints.Select(ConstraintJson));
                result["indices"] = new JArray(table.Indexes.Select(IndexJson));
                result["triggers"] = new JArray(table.Triggers.Select(TriggerJson));
            }
            else if (view != null)
            {
                result["triggers"] = new JArray(view.Triggers.Select(TriggerJson));
                result["indices"] = new JArray(view.Indexes.Select(IndexJson));
            }

            // Only views and routines carry source. Any other kind leaves definition null and
            // skips the fallback lookup.
            var definition = view == null && routine == null ? null : (view != null ? view.Definition : (routine != null ? routine.Definition : null));
            // When the loaded object has no inline definition, the service is asked separately.
            // Any failure there is swallowed and leaves the result without a definition instead of
            // failing the whole tool.
            if (definition == null && (view != null || routine != null))
            {
                try
                {
                    definition = await metaSvc.GetDefinitionAsync(conn, obj.ToRef()).ConfigureAwait(false);
                }
                catch { definition = null; }
            }
            if (definition != null)
            {
                // For example, a 5000-character definition yields its first 4000 characters with
                // truncado true. A definition of 4000 characters or fewer is returned whole with
                // truncado false.
                result["truncado"] = definition.Length > DefinitionMaxChars;
                result["definicion"] = definition.Length > DefinitionMaxChars ? definition.Substring(0, DefinitionMaxChars) : definition;
            }

            return ToolResult.Ok(result.ToString(Newtonsoft.Json.Formatting.None));
        }

        /// <summary>
        /// Shared by listing and definition output. Counts of columns or parameters are always
        /// emitted for tables, views and routines, while the full lists appear only when
        /// includeColumns is true. Lists are ordered by ordinal or position rather than by the
        /// source order.
        /// </summary>
        static JObject ObjectJson(DbObject obj, bool includeColumns)
        {
            var json = new JObject
            {
                ["kind"] = ObjectKindText(obj),
                ["schema"] = obj.Schema,
                ["name"] = obj.Name
            };
            if (!string.IsNullOrEmpty(obj.Signature)) json["firma"] = obj.Signature;

            var table = obj as DbTable;
            var view = obj as DbView;
            var routine = obj as DbRoutine;
            var columns = table != null ? table.Columns : (view != null ? view.Columns : null);
            if (table != null && table.RowCountEstimate.HasValue) json["filasEstimadas"] = table.RowCountEstimate.Value;
            if (columns != null)
            {
                json["numero_columnas"] = columns.Count;
                if (includeColumns) json["columns"] = new JArray(columns.OrderBy(c => c.Ordinal).Select(ColumnJson));
            }
            if (routine != null)
            {
                json["numero_parametros"] = routine.Parameters.Count;
                if (includeColumns)
                {
                    json["parametros"] = new JArray(routine.Parameters.OrderBy(p => p.Position).Select(ParamJson));
                    // The result-column array is omitted entirely when the routine has none,
                    // rather than emitted empty.
                    if (routine.ResultColumns.Count > 0)
                        json["columnasResultado"] = new JArray(routine.ResultColumns.OrderBy(c => c.Ordinal).Select(ColumnJson));
                }
            }
            return json;
        }

        /// <summary>
        /// Optional flags and the default value are written only when set, which keeps per-column
        /// JSON short for wide tables.
        /// </summary>
        static JObject ColumnJson(DbColumn col)
        {
            var j = new JObject { ["name"] = col.Name, ["type"] = col.NativeType, ["anulable"] = col.IsNullable };
            if (col.IsPrimaryKey) j["laPrimaria"] = true;
            if (col.IsIdentity) j["identidad"] = true;
            if (col.IsComputed) j["calculado"] = true;
            if (!string.IsNullOrEmpty(col.DefaultValue)) j["valorPorDefecto"] = col.DefaultValue;
            return j;
        }

        static JObject ParamJson(DbParameter p)
        {
            return new JObject { ["name"] = p.Name, ["direccion"] = p.Direction.ToString(), ["type"] = p.NativeType };
        }

        /// <summary>
        /// Foreign keys add their target and actions, and check constraints add their expression.
        /// Other constraint types carry only type, name and columns.
        /// </summary>
        static JObject ConstraintJson(DbConstraint c)
        {
            var j = new JObject { ["type"] = c.Type.ToString(), ["name"] = c.Name, ["columns"] = new JArray(c.Columns) };
            if (c.Type == ConstraintType.ForeignKey)
            {
                // Qualifies the referenced table with its schema only when one is known, giving
                // for example GESTION.CLIENTE or just CLIENTE.
                j["referenciaTabla"] = (string.IsNullOrEmpty(c.ReferencedSchema) ? string.Empty : c.ReferencedSchema + ".") + c.ReferencedTable;
                j["referenciaColumnas"] = new JArray(c.ReferencedColumns);
                j["enBorrar"] = c.OnDelete.ToString();
                j["enActualizar"] = c.OnUpdate.ToString();
            }
            if (c.Type == ConstraintType.Check) j["expresion"] = c.Expression;
            return j;
        }

        static JObject IndexJson(DbIndex idx)
        {
            var j = new JObject { ["name"] = idx.Name, ["unico"] = idx.IsUnique, ["laPrimaria"] = idx.IsPrimaryKey, ["columns"] = new JArray(idx.Columns) };
            if (idx.IncludedColumns.Count > 0) j["columnasIncluidas"] = new JArray(idx.IncludedColumns);
            if (!string.IsNullOrEmpty(idx.Filter)) j["filtro"] = idx.Filter;
            return j;
        }

        static JObject TriggerJson(DbTrigger t)
        {
            return new JObject
            {
                ["name"] = t.Name,
                ["temporizador"] = t.Timing.ToString(),
                ["eventos"] = new JArray(t.Events),
                ["desactivado"] = t.IsDisabled
            };
        }

        /// <summary>
        /// Produces the kind words that the tools advertise and that kindFilter is compared
        /// against. Scalar and table functions both read "function", and any kind not listed falls
        /// back to its lowercased enum name.
        /// </summary>
        static string ObjectKindText(DbObject obj)
        {
            switch (obj.Kind)
            {
                case ObjectKind.Table: return "table";
                case ObjectKind.View: return "view";
                case ObjectKind.StoredProcedure: return "procedure";
                case ObjectKind.ScalarFunction: case ObjectKind.TableFunction: return "function";
                case ObjectKind.Trigger: return "trigger";
                case ObjectKind.Package: return "package";
                case ObjectKind.PackageBody: return "cuerpo_de_paquete";
                default: return obj.Kind.ToString().ToLowerInvariant();
            }
        }

        /// <summary>
        /// Splits on commas, semicolons and spaces, ignoring empty pieces and matching
        /// case-insensitively, with Spanish aliases accepted. Unknown words are skipped silently.
        /// For example, "tabla, vista" gives Tables|Views, while "foo" gives None and a blank
        /// string gives All.
        /// </summary>
        internal static ObjectKinds ParseObjectKinds(string raw)
        {
            if (string.IsNullOrWhiteSpace(raw)) return ObjectKinds.All;
            var kinds = ObjectKinds.None;
            foreach (var part in raw.Split(new[] { ',', ';', ' ' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var k = part.Trim().ToLowerInvariant();
                switch (k)
                {
                    case "table": case "tabla": kinds |= ObjectKinds.Tables; break;
                    case "view": case "vista": kinds |= ObjectKinds.Views; break;
                    // Procedures and functions share one flag, so asking for either returns both.
                    case "procedure": case "procedimiento": case "function": case "funcion": kinds |= ObjectKinds.Routines; break;
                    case "sequence": kinds |= ObjectKinds.Sequences; break;
                    case "trigger": kinds |= ObjectKinds.Trigger; break;
                    case "synonym": kinds |= ObjectKinds.Synonyms; break;
                    case "package": kinds |= ObjectKinds.Package; break;
                    default: break;
                }
            }
            return kinds;
        }

        /// <summary>Resuelve la conexión objetivo: el argumento connectionId o, si falta, la conexión activa en IDE.
        /// Devuelve el mensaje de error si el id no es válido o no hay conexión; null si se resolvió.</summary>
        string ResolveConnection(McpCall call, out ConnectionRef connection)
        {
            connection = null;
            var raw = call.GetString("connectionId");
            // Any non-null connectionId takes precedence over the active connection, even one that
            // fails to parse. In that case the call errors instead of falling back.
            if (raw != null)
            {
                Guid id;
                if (!Guid.TryParse(raw, out id)) return "connectionId no válido (debe ser un GUID)";
                connection = projectsEx.Find(id);
                return connection == null ? "connectionId no existe en ningún proyecto" : null;
            }
            connection = projectsEx.ActiveConnection;
            return connection == null ? "No hay conexión activa" : null;
        }

        static ToolResult Ok(JToken token)
        {
            return ToolResult.Ok(token.ToString(Newtonsoft.Json.Formatting.None));
        }

        /// <summary>
        /// Runs the work through the shell's Invoke and converts an exception thrown inside it into
        /// an error result carrying its message. The captured result and error are read right after
        /// Invoke returns, which assumes the delegate has run by then.
        /// </summary>
        Task<ToolResult> RunOnUiThread(Func<ToolResult> work)
        {
            Exception error = null;
            ToolResult result = null;
            hub.Shell.Invoke(() =>
            {
                try
                {
                    result = work();
                }
                catch (Exception ex)
                {
                    error = ex;
                }
            });
            return error != null
                ? Task.FromResult(ToolResult.Error("Error al ejecutar la herramienta en el hilo principal: " + error.Message))
                : Task.FromResult(result);
        }

        /// <summary>
        /// Builds one schema property as a name paired with its type and description. These pairs
        /// are assembled by the overloads below.
        /// </summary>
        static KeyValuePair<string, JObject> Schema(string name, string type, string description)
        {
            return new KeyValuePair<string, JObject>(name, new JObject { ["type"] = type, ["description"] = description });
        }

        static string Schema(params KeyValuePair<string, JObject>[] properties)
        {
            return Schema(new string[0], properties);
        }

        /// <summary>
        /// Produces an object schema whose required array is always present, left empty when
        /// nothing is required, and serialized compactly for SchemaJson.
        /// </summary>
        static string Schema(string[] required, params KeyValuePair<string, JObject>[] properties)
        {
            var props = new JObject();
            foreach (var p in properties) props[p.Key] = p.Value;
            var schema = new JObject { ["type"] = "object", ["properties"] = props };
            schema["required"] = new JArray(required);
            return schema.ToString(Newtonsoft.Json.Formatting.None);
        }

        /// <summary>
        /// Lists the same eight names, in the same order, as GetTools. A tool added there needs its
        /// name added here for the two to agree.
        /// </summary>
        public static readonly string[] ToolNames = new[] {
            "app.getContext", "app.listProjects", "app.listConnections", "db.getObjects",
            "db.getDefinition", "app.listTabs", "editor.focusTab", "ui.flashStatus" };
    }
}
