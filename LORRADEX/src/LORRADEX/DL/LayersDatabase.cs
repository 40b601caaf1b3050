/*
 * Wraps a synchronous SQLite connection around the Layers table, keyed by the integer id field.
 * The constructor sets the busy timeout and creates the table if absent. Most methods hold a
 * static lock shared by all instances of this class while they touch the connection.
 */
using System.Collections.Generic;
using System.Linq;

using SQLite;
using LORRADEX.BL.Entity;

namespace LORRADEX.DL
{
  public class LayersDatabase : SQLiteConnection
  {
    static object locker = new object();
    /// <summary>
    /// DBファイルパス
    /// </summary>
    /// <param name="path">DB ファイルパス</param>
    public LayersDatabase(string path) : base(path)
    {
      BusyTimeout = SqliteExtensions.BusyTimeout;
      // テーブル作成
      CreateTable<Layers>();
    }

    /// <summary>
    /// データベース内のテーブルの全てのデータを取得する
    /// </summary>
    /// <returns>全てのデータ</returns>
    public IEnumerable<T> GetItems<T>() where T : Layers, new()
    {
      lock (locker) {
        // The list is built inside the lock before OrderByName receives it, so the query has
        // already run when the lock is released.
        return OrderByName((from i in Table<T>()
                            select i).ToList());
      }
    }

    private static IEnumerable<T> OrderByName<T>(IEnumerable<T> items) where T : Layers, new() {
      return items;
    }

    /// <summary>
    /// データベース内のIDに一致するデータを取得する
    /// </summary>
    /// <param name="id">指定するデータベースのPrimaryKey</param>
    /// <returns>取得したデータ</returns>
    public T GetItem<T>(int id) where T : Layers, new()
    {
      lock (locker) {
        return Table<T>().FirstOrDefault(x => x.id == id);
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
        // The true argument makes InsertAll run the whole batch in one transaction, so a failure
        // partway leaves none of the batch stored.
        return InsertAll(items, true);
      }
    }

    /// <summary>
    /// アイテムを更新する
    /// </summary>
    /// <param name="item">対象アイテム</param>
    public int SaveItem<T>(T item) where T : Layers
    {
      // An id of 0 means the item has no row yet, so nothing is written and 0 is returned; for id
      // 3 the row is updated and 3 is returned.
      int index = 0;
      lock (locker) {
        if (item.id != 0) {
          Update(item);
          index = item.id;
        }
      }
      return index;
    }

    /// <summary>
    /// アイテムをデータベース上から削除する
    /// </summary>
    /// <param name="id">対象アイテムのID</param>
    public int DeleteItem<T>(int id) where T : Layers, new() {
      lock (locker) {
        // A new T with only id set is enough if id is the mapped primary key, because Delete finds
        // the row by that key.
        T item = new T();
        item.id = id;
        return Delete<T>(item);
      }
    }

    public int InsertOrReplaceItem<T>(IEnumerable<T> items) {
      return this.InsertOrReplaceAllExt(items, false);
    }

    public int DeleteAllItem<T>() {
      return DeleteAll<T>();
    }
  }
}
