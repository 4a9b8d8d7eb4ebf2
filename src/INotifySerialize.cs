namespace torneTec.ConfigurationDesk.ConfigurationManagerViews
{
    public interface INotifySerialize : ISerialize
    {
        void Serialize(SerializeSections s);
        void DeSerialize(SerializeSections s);

    }
}
