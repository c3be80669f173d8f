SELECT '<fees>' || group_concat('<fee name="' || Name || '" amount="' || Amount || '"/>', '') || '</fees>' AS [XML_F52E2B61-18A1-11d1-B105-00805F49916B]
FROM (SELECT Name, Amount FROM Fee WHERE Amount >= @Min ORDER BY Amount)
