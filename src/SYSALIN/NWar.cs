/*
 * Issues increasing integer IDs under a lock, starting at one.
 */
namespace SYSALIN {
  public class NWar {
    static int _id = 0;
    static object _lockID = new object();

    //获取新的唯一ID
    public static int GetNewID() {
      lock (_lockID) {
        return ++_id;
      }
    }
  }
}
