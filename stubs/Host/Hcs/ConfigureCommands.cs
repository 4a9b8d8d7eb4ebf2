// Stand-in for torneTec.ConfigurationDesk.ConfigureCommands (the host's command identifiers): a command id with value equality.
namespace torneTec.ConfigurationDesk.ConfigureCommands
{
    public class CmdID
    {
        public CmdID(int id)
        {
            Id = id;
        }

        public int Id { get; }

        public override bool Equals(object obj)
        {
            CmdID other = obj as CmdID;
            return other != null && other.Id == Id;
        }

        public override int GetHashCode()
        {
            return Id;
        }

        public override string ToString()
        {
            return "Cmd" + Id;
        }
    }
}
