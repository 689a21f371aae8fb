using System.Collections.Generic;

namespace TalnoTo.Analysis
{
    /// <summary>
    /// 카탈로그가 없을 때 쓰는 빈 이름 카탈로그(공유 인스턴스 Instance).
    /// </summary>
    public sealed class EmptyNameCatalog : INameCatalog
    {
        /// <summary>
        /// 비어 있으므로 항상 false.
        /// </summary>
        public bool IsLoaded => false;
        /// <summary>
        /// 기본 스키마(빈 카탈로그에서는 null).
        /// </summary>
        public string DefaultSchema => null;
        /// <summary>
        /// 관계의 이름으로 일치하는 항목을 모두 찾는다(빈 카탈로그는 항상 0건).
        /// </summary>
        /// <param name="parts">이름.</param>
        public IReadOnlyList<TalnoTo.Models.DbObject> FindRelations(IReadOnlyList<string> parts) => new TalnoTo.Models.DbObject[0];
        /// <summary>
        /// 실행 단위의 이름으로 일치하는 항목을 모두 찾는다(빈 카탈로그는 항상 0건).
        /// </summary>
        /// <param name="parts">이름.</param>
        /// <param name="kinds">찾기 대상 구분 집합.</param>
        public IReadOnlyList<TalnoTo.Models.DbRoutine> FindRoutines(IReadOnlyList<string> parts, TalnoTo.Models.ObjectKinds kinds) => new TalnoTo.Models.DbRoutine[0];
        /// <summary>
        /// 스키마가 있는지 판정한다(빈 카탈로그는 항상 false).
        /// </summary>
        /// <param name="name">이름.</param>
        public bool SchemaExists(string name) => false;
        /// <summary>
        /// 카탈로그에 이름이 있는지 판정한다(빈 카탈로그는 항상 false).
        /// </summary>
        /// <param name="name">이름.</param>
        public bool CatalogExists(string name) => false;
        /// <summary>
        /// 시스템 이름인지 판정한다(빈 카탈로그는 항상 false).
        /// </summary>
        /// <param name="parts">이름.</param>
        public bool IsSystemName(IReadOnlyList<string> parts) => false;
        /// <summary>
        /// 빈 카탈로그는 항상 false.
        /// </summary>
        /// <param name="parts">이름.</param>
        public bool IsExternalName(IReadOnlyList<string> parts) => false;

        /// <summary>
        /// 항상 빈 목록을 돌려준다.
        /// </summary>
        /// <param name="relation">관계.</param>
        public IReadOnlyList<TalnoTo.Models.DbColumn> ColumnsOf(TalnoTo.Models.DbObject relation) => new TalnoTo.Models.DbColumn[0];
        /// <summary>
        /// 항상 빈 목록을 돌려준다.
        /// </summary>
        public IEnumerable<TalnoTo.Models.DbObject> AllRelations() => new TalnoTo.Models.DbObject[0];

        /// <summary>
        /// 공유 인스턴스.
        /// </summary>
        public static readonly EmptyNameCatalog Instance = new EmptyNameCatalog();
    }
}
