// Stand-in for Tizen.NUI.WindowSystem.Shell (the platform is not on these machines): the taskbar
// service keeps the size and place it was given, and the screen shows them.
namespace Tizen.NUI.WindowSystem.Shell
{
    public class TizenShell : global::System.IDisposable
    {
        public void Dispose() { }
    }

    public class TaskbarService : global::System.IDisposable
    {
        internal static TaskbarService Current;
        private PlaceType place = PlaceType.Bottom;
        private uint width;
        private uint height;
        public TaskbarService(TizenShell tzShell, Window win) => Current = this;

        public enum PlaceType { Top, Bottom, Left, Right }

        public void SetPlaceType(PlaceType placeType) => place = placeType;

        public void SetSize(uint width, uint height)
        {
            this.width = width;
            this.height = height;
        }

        public void Dispose()
        {
            if (Current == this)
            {
                Current = null;
            }
        }

        public override string ToString() => $"{place} {width}x{height}";
    }
}
