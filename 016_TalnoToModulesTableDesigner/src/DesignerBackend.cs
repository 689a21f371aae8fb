using System;
using System.Collections.Generic;
using System.Data;
using System.Threading;
using System.Threading.Tasks;
using TalnoTo.Contracts;
using TalnoTo.Models;
using TalnoTo.SchemaModel;

namespace TalnoTo.Modules.TableDesigner
{
    /// <summary>
    /// Host가 설정하는 세션 백엔드.
    /// </summary>
    public sealed class DesignerBackend
    {
        /// <summary>
        /// Every member stays null until the host assigns it, and nothing here checks that.
        /// </summary>
        public ConnectionRef Connection { get; set; }
        public IProviderTableDesign Provider { get; set; }
        /// <summary>
        /// Takes the caller's cancellation token, so the connection can be opened asynchronously
        /// and abandoned.
        /// </summary>
        public Func<CancellationToken, Task<IDbConnection>> OpenConnection { get; set; }
        public Func<Task<IReadOnlyList<ObjectRef>>> ListTables { get; set; }
        /// <summary>
        /// Settings are delegates, so each value is read at call time rather than fixed when
        /// assigned.
        /// </summary>
        public Func<string> DefaultSchema { get; set; }
        /// <summary>따옴표 강제 여부.</summary>
        public Func<bool> QuoteAll { get; set; }
        public Action<string> Log { get; set; }
        /// <summary>DB 검증 실행 여부.</summary>
        public Func<bool> ValidateOnDatabase { get; set; }
        /// <summary>Validate Command Timeout 초.</summary>
        public Func<int> ValidateTimeoutSeconds { get; set; }
        /// <summary>Apply Command Timeout 초.</summary>
        public Func<int> ApplyTimeoutSeconds { get; set; }
        /// <summary>예상 행수 임계값.</summary>
        public Func<long> RowCountThreshold { get; set; }
    }
}
