/*
 * A single shared message central for level-end messages, reached through Instance.
 */
using peldador.NewToyWars.Messaging;

namespace peldador.MedievalToyWars.Messaging
{
    public class LevelEndedMessageCentral : BaseMessageCentral
    {
        public static readonly LevelEndedMessageCentral Instance = new LevelEndedMessageCentral();
    }
}
