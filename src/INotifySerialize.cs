/*
 * Extends ISerialize with Serialize and DeSerialize calls that each take a SerializeSections
 * value.
 */
namespace torneTec.ConfigurationDesk.ConfigurationManagerViews
{
    public interface INotifySerialize : ISerialize
    {
        void Serialize(SerializeSections section);
        void DeSerialize(SerializeSections section);

    }
}
