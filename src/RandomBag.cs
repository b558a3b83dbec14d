/*
 * Hands out items in weighted shuffled rounds: Initialize fills a base bag with each item index
 * repeated in proportion to its weight, each round shuffles it into a queue, and GetItem draws
 * from that queue while limiting identical items in a row. Initialize must run before GetItem.
 */
using System.Collections.Generic;
using UnityEngine;
using Random = System.Random;

public class RandomBag
{
	public class Item
	{
		public int key;
		public object item;

		public Item(int key, object item)
		{
			this.key = key;
			this.item = item;
		}
	}

	private int _allowedSequence = 1;
	private static Random random = new Random();
	public int bagSize;
	public int realBagSize;

	private List<int> baseBag;
	private Dictionary<int, Item> indexToItem;
	private Dictionary<int, int> indexToCount;
	private Queue<int> bagQueue;
	private int lastItem = -1;
	private int currentSequenceCounter = 0;

	public int allowedSequence
	{
		get => _allowedSequence;
		set => _allowedSequence = Mathf.Max(1, value);
	}

	public void Initialize(List<object> items, List<float> itemsWeight, int bagDesiredSize, int allowedSequence)
	{
		indexToItem = new Dictionary<int, Item>();
		indexToCount = new Dictionary<int, int>();
		bagSize = bagDesiredSize;
		this.allowedSequence = allowedSequence;


		float sumWeight = 0;
		for (int i = 0; i < itemsWeight.Count; i++)
		{
			sumWeight += itemsWeight[i];
		}

		realBagSize = 0;
		//формируем базовый мешок		
		baseBag = new List<int>();
		for (int i = 0; i < items.Count; i++)
		{
			indexToItem[i] = new Item(i, items[i]);
			// Counts round up, so weights 1 and 2 with a size of 10 give 4 and 7, a bag of 11.
			indexToCount[i] = Mathf.CeilToInt(itemsWeight[i] / sumWeight * bagDesiredSize);
			realBagSize += indexToCount[i];
			for (int j = 0; j < indexToCount[i]; j++)
			{
				baseBag.Add(i);
			}
		}

		bagQueue = new Queue<int>(realBagSize);
	}

	private void Shuffle()
	{
		int n = baseBag.Count;
		// Fisher–Yates in place: a random pick from the unshuffled front swaps into the last
		// unshuffled slot.
		while (n > 1)
		{
			var randomSelection = random.Next(n);
			n--;
			int randomElem = baseBag[randomSelection];
			baseBag[randomSelection] = baseBag[n];
			baseBag[n] = randomElem;
		}
	}

	public object GetItem()
	{
		if (bagQueue.Count == 0)
		{
			GenerateQueue();
		}

		var index = bagQueue.Dequeue();
		// With allowedSequence 2, a third identical item in a row is pushed to the queue's end, or
		// the queue is rebuilt when the counter reaches the remaining count, and another draw
		// follows.
		if (lastItem == index)
		{
			currentSequenceCounter++;
			if (currentSequenceCounter >= _allowedSequence)
			{
				if (currentSequenceCounter >= bagQueue.Count)
					GenerateQueue();
				else
					bagQueue.Enqueue(index);
				return GetItem();
			}
		}
		else
		{
			lastItem = index;
			currentSequenceCounter = 0;
		}

		return indexToItem[index].item;
	}

	private void GenerateQueue()
	{
		Shuffle();
		bagQueue.Clear();
		currentSequenceCounter = 0;
		lastItem = -1;
		//складываем во временную очередь
		for (int i = 0; i < baseBag.Count; i++)
		{
			bagQueue.Enqueue(baseBag[i]);
		}
	}

	public string PrintBag()
	{
		return baseBag.ToStringPretty();
	}
}
