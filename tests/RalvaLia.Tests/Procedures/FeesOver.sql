SELECT Name, Amount FROM Fee WHERE Amount >= @Min ORDER BY Amount;
SELECT count(*) AS [@Count], max(Name) AS [@LastName] FROM Fee WHERE Amount >= @Min;
RETURN @Min * 2
