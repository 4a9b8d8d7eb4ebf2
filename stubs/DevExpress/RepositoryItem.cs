// Stand-in for DevExpress.XtraEditors.Repository (the commercial cell editors): describes how a tree list column's cells are edited.
namespace DevExpress.XtraEditors.Repository
{
    public class RepositoryItem
    {
        public bool ReadOnly { get; set; }
    }
}
