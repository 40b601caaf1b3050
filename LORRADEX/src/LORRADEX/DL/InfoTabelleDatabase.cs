/*
 * Wraps a synchronous SQLite connection around the InfoTabelle table, whose rows are found and
 * removed by their Name string. The constructor sets the busy timeout and creates the table if
 * absent before any call is made. Most methods hold a static lock shared by all instances of this
 * class while they touch the connection.
 */
using System.Collections.Generic;
using System.Linq;

using SQLite;
using LORRADEX.BL.Entity;

namespace LORRADEX.DL
{
  public class InfoTabelleDatabase : SQLiteConnection
  {
    static object locker = new object();
    /// <summary>
    /// DBファイルパス
    /// </summary>
    /// <param name="path">DB ファイルパス</param>
    public InfoTabelleDatabase(string path) : base(path)
    {
      BusyTimeout = SqliteExtensions.BusyTimeout;
      // テーブル作成
      CreateTable<InfoTabelle>();
    }

    /// <summary>
    /// データベース内のテーブルの全てのデータを取得する
    /// </summary>
    /// <returns>全てのデータ</returns>
    public IEnumerable<T> GetItems<T>() where T : InfoTabelle, new()
    {
      lock (locker) {
        return (from i in Table<T>()
                        select i).ToList();
      }
    }

    /// <summary>
    /// データベース内の名前に一致するデータを取得する
    /// </summary>
    /// <param name="id">指定するデータベースのPrimaryKey</param>
    /// <returns>取得したデータ</returns>
    public T GetItem<T>(string id) where T : InfoTabelle, new()
    {
      lock (locker) {
        // Returns null when no row has this Name.
        return Table<T>().FirstOrDefault(x => x.Name == id);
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
    public int SaveItem<T>(T item) where T : InfoTabelle
    {
      int index = 0;
      lock (locker) {
        // A null or empty Name skips the write and returns 0; otherwise the row is updated and 1
        // is returned, not the count that Update reports.
        if (!string.IsNullOrEmpty(item.Name)) {
          Update(item);
          index = 1;
        }
      }
      return index;
    }

    /// <summary>
    /// アイテムをデータベース上から削除する
    /// </summary>
    /// <param name="id">対象アイテムのID</param>
    public int DeleteItem<T>(string id) where T : InfoTabelle, new() {
      lock (locker) {
        // Only the key is set on this new object, since Delete finds the row by the mapped primary
        // key; it removes a row only if that key is Name.
        T item = new T();
        item.Name = id;
        return Delete<T>(item);
      }
    }

    public int InsertOrReplaceItem<T>(IEnumerable<T> items) {
      return this.InsertOrReplaceAllExt(items, true);
    }

    public int DeleteAllItem<T>(IEnumerable<T> items) {
      return DeleteAll<T>();
    }
  }
}
