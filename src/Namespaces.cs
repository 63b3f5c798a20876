// Namespaces that the game's files import; only what they use is declared in them.
namespace MOVETOBACKEND
{
}

namespace BackEnd
{
}

namespace DragonHills.Managers
{
}

namespace UI.StatsInfo
{
}

namespace Stores
{
}

namespace Backend_Talk
{
}

namespace Ingame
{
}

namespace BelveNix.Extentions
{
}

namespace Characters.CharactersMVP
{
    public static class CharacterFoundry
    {
        public enum Character_Type
        {
            Base
        }
    }
}
