// The studio's namespace: TitleScreen.cs and TileMap.cs open it (`using Ralnozo;`) but use nothing
// from it; a namespace exists in C# only through a type, so it holds this one empty class.
namespace Ralnozo {
	static class Studio {
	}
}
