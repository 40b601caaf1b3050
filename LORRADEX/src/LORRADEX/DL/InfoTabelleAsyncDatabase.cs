using System.Collections.Generic;
using System.Linq;

using System.Threading.Tasks;

using SQLite;
using LORRADEX.BL.Entity;

namespace LORRADEX.DL
{
  /// <summary>
  /// データベースクラス情報表
  /// </summary>
  public class InfoTabelleAsyncDatabase : SQLiteAsyncConnection
  {
    /// <summary>
    /// コンストラクター
    /// </summary>
    /// <param name="path">接続するSQLファイルパス</param>
    public InfoTabelleAsyncDatabase(string path) : base(path)
    {
      // Both tasks are waited on, so the timeout is set and the table exists before the
      // constructor returns.
      SetBusyTimeoutAsync(SqliteExtensions.BusyTimeout).GetAwaiter().GetResult();
      CreateTableAsync<InfoTabelle>().GetAwaiter().GetResult();
    }

    /// <summary>
    /// データベースのすべてのデータを取得する
    /// </summary>
    /// <returns>データのリスト</returns>
    public Task<List<T>> GetItems<T>() where T : InfoTabelle , new()
    {
      return Table<T>().ToListAsync();
    }

    /// <summary>
    /// id番号にマッチしたデータを 取得する
    /// </summary>
    /// <param name="id">id番号</param>
    /// <returns> 対象データ</returns>
    public Task<T> GetItem<T>(int id) where T : InfoTabelle, new()
    {
      // GetAsync looks up by primary key and fails if no row matches, unlike the FirstOrDefault
      // lookups in the synchronous classes.
      return GetAsync<T>(id);
    }

    /// <summary>
    /// 複数のデータを新規登録する
    /// </summary>
    /// <param name="items">複数のデータ</param>
    public Task<int> InsertAllItem<T>(IEnumerable<T> items) 
    {
      // The true argument wraps all inserts in one transaction, so a failure leaves none of them
      // stored.
      return InsertAllAsync(items, true);
    }

    public Task<int> UpdateAllItem<T>(IEnumerable<T> items)
    {
      return UpdateAllAsync(items, true);
    }

    public Task<int> InsertOrReplaceItem<T>(IEnumerable<T> items)
    {
      return this.InsertOrReplaceAllAsyncExt(items, true);
    }

    /// <summary>
    /// データを新規登録する
    /// </summary>
    /// <param name="item">対象データ</param>
    public Task<int> InsertItem<T>(T item)
    {
      return InsertAsync(item);
    }

    /// <summary>
    /// データを保存する
    /// </summary>
    /// <param name="item">対象アイテム</param>
    public Task<int> SaveItem<T>(T item) where T : InfoTabelle
    {
      return UpdateAsync(item);
    }

    /// <summary>
    /// データを削除する
    /// </summary>
    public Task<int> DeleteItem<T>(string id) where T : InfoTabelle, new()
    {
        T iv = new T();
        iv.Name = id;
        return DeleteAsync(iv);
    }

    public Task<int> DeleteAllItem<T>()
    {
      // Deletes every row of T's table.
      return DeleteAllAsync<T>();
    }
  }
}
