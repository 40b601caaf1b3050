/*
 * Wraps a synchronous SQLite connection around the FavouriteStops table, with lookups by row Id,
 * by POI id, by POI and line id together, and by the Home flag, plus insert, update and delete
 * calls. The constructor sets the busy timeout and makes sure the table exists, so any method may
 * be called once construction finishes. Most methods hold one static lock shared by every instance
 * of this class, so those calls do not interleave with each other.
 */
using System.Collections.Generic;
using System.Linq;

using SQLite;
using LORRADEX.BL.Entity;

namespace LORRADEX.DL
{
  public class FavouriteStopsDatabase : SQLiteConnection
  {
    /// <summary>
    /// Static, so one lock object guards calls from every instance of this class, not just from one
    /// connection.
    /// </summary>
    static object locker = new object();
    /// <summary>
    /// DBファイルパス
    /// </summary>
    /// <param name="path">DB ファイルパス</param>
    public FavouriteStopsDatabase(string path) : base(path)
    {
      // Set before CreateTable so that table creation also waits instead of failing at once when
      // the file is busy.
      BusyTimeout = SqliteExtensions.BusyTimeout;
      // テーブル作成
      CreateTable<FavouriteStops>();
    }

    /// <summary>
    /// データベース内のテーブルの全てのデータを取得する
    /// </summary>
    /// <returns>全てのデータ</returns>
    public IEnumerable<T> GetItems<T>() where T : FavouriteStops, new()
    {
      lock (locker) {
        // ToList runs the query while the lock is held; returning the lazy query would run it only
        // after the lock is released.
        return (from i in Table<T>()
                        select i).ToList();
      }
    }

    /// <summary>
    /// データベース内のホームに表示するデータを取得する
    /// </summary>
    /// <returns>ホームに表示するデータ</returns>
    public IEnumerable<T> GetItemsInHome<T>() where T : FavouriteStops, new()
    {
      lock (locker) {
        return (from i in Table<T>() where i.Home == true
                select i).ToList();
      }
    }

    /// <summary>
    /// データベース内のIDに一致するデータを取得する
    /// </summary>
    /// <param name="id">指定するデータベースのPrimaryKey</param>
    /// <returns>取得したデータ</returns>
    public T GetItem<T>(int id) where T : FavouriteStops, new()
    {
      lock (locker) {
        return Table<T>().FirstOrDefault(x => x.Id == id);
      }
    }

    /// <summary>
    /// データベース内のPOI IDに一致するデータを取得する
    /// </summary>
    /// <param name="idPoi">指定するPOI ID</param>
    /// <returns>取得したデータ</returns>
    public T GetItemByPoiId<T>(int idPoi) where T : FavouriteStops, new()
    {
      lock (locker) {
        return Table<T>().FirstOrDefault(x => x.Poi_id == idPoi);
      }
    }

    public T GetItemByPoiAndLineId<T>(int poi_id, int line_id) where T : FavouriteStops, new()
    {
      lock (locker) {
        return Table<T>().FirstOrDefault(x => x.Poi_id == poi_id && x.Line_id == line_id);
      }
    }

    /// <summary>
    /// アイテムを新規登録する
    /// </summary>
    /// <param name="item">対象アイテム</param>
    public int InsertItem<T>(T item)
    {
      lock (locker) {
        return Insert(item);
      }
    }

    /// <summary>
    /// アイテムをすべて新規登録する
    /// </summary>
    /// <param name="items">複数のアイテム</param>
    public int InsertAllItem<T>(IEnumerable<T> items)
    {
      lock (locker) {
        return InsertAll(items, true);
      }
    }

    /// <summary>
    /// アイテムを更新する
    /// </summary>
    /// <param name="item">対象アイテム</param>
    public int SaveItem<T>(T item) where T : FavouriteStops
    {
      // An Id of 0 is taken as not yet stored, so nothing is written and 0 is returned; for Id 7
      // the row is updated and 7 is returned, whatever count Update reports.
      int index = 0;
      lock (locker) {
        if (item.Id != 0) {
          Update(item);
          index = item.Id;
        }
      }
      return index;
    }

    /// <summary>
    /// アイテムをデータベース上から削除する
    /// </summary>
    /// <param name="id">対象アイテムのID</param>
    public int DeleteItem<T>(int id) where T : FavouriteStops, new() {
      lock (locker) {
        return Delete<T>(id);
      }
    }

    public int InsertOrReplaceItem<T>(IEnumerable<T> items) {
      return this.InsertOrReplaceAllExt(items, false);
    }

    public int DeleteAllItem<T>(IEnumerable<T> items) {
      // Clears every row of the FavouriteStops table, whatever type T is.
      return DeleteAll<FavouriteStops>();
    }

    public bool IsFavouriteStop<T>(int poi_id, int line_id) where T : FavouriteStops, new() {
      lock (locker) {
        var x = Table<T>().FirstOrDefault(y => y.Poi_id == poi_id && y.Line_id == line_id);
        return x != null;
      }
    }

    /// <summary>
    /// Unlike the overload above, a row for any line at this POI counts.
    /// </summary>
    public bool IsFavouriteStop<T>(int poi_id) where T : FavouriteStops, new() {
      lock (locker) {
        var x = Table<T>().FirstOrDefault(y => y.Poi_id == poi_id);
        return x != null;
      }
    }

    /// <summary>
    /// True only when a row matches both ids and also has Home set.
    /// </summary>
    public bool IsInHome<T>(int poi_id, int line_id) where T : FavouriteStops, new() {
      lock (locker) {
        var x = Table<T>().FirstOrDefault(y => y.Poi_id == poi_id && y.Line_id == line_id && y.Home == true);
        return x != null;
      }
    }
  }

}
