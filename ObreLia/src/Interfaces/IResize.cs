namespace ObreLia.Interfaces
{
    /// <summary>
    /// Implemented by each platform head; a width or height of 0 keeps that side.
    /// </summary>
    public interface IResize
    {
        byte[] ResizeImage(byte[] imageData, float width, float height);
    }
}
